/*
 * Reads and writes a vehicle's id, template and upgrade list as keyed fields 1 to 3 of a
 * ProtoItem. On read, any key it does not know is skipped, so the other fields of the same message
 * are still read.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.model
{
    /// <summary>
    /// A vehicle the player owns: its template and the levels of its upgrades.
    /// </summary>
    public class VehicleProfileTO : ProtoItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string Template = string.Empty;
        public ponshared.proto.UpgradeItem[] Upgrades = new ponshared.proto.UpgradeItem[0];

        public VehicleProfileTO()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.Template = _input.ReadString();
                    break;
                case 3:
                    // The array that is read replaces the default empty array. If key 3 came
                    // twice, the later one would win.
                    this.Upgrades = (ponshared.proto.UpgradeItem[])_input.ReadObjects(typeof(ponshared.proto.UpgradeItem));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The id is written every time, even when empty. Template is left out when it is null
            // or empty.
            _output.Write(1U, this.id);
            if (!string.IsNullOrEmpty(this.Template))
            {
                _output.Write(2U, this.Template);
            }
            // Only a null Upgrades is left out; an empty array is still passed to Write.
            if (this.Upgrades != null)
            {
                _output.Write(3U, this.Upgrades);
            }
        }
    }
}
