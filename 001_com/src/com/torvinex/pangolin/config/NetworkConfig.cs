/*
 * Holds one int interval, read from key 1 of the keyed binary form and written back under key 1
 * only when non-zero.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// Network timing: the profile is sent at most once per ProfileSendNominalInterval seconds.
    /// </summary>
    public class NetworkConfig : RakshaItem
    {
        [DefaultValue(0)]
        public int ProfileSendNominalInterval = 0;

        public NetworkConfig()
        {
        }

        public NetworkConfig(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.ProfileSendNominalInterval = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Zero is the field's default, so leaving it out round-trips: a reader that sees no
            // key 1 keeps 0, and any other value, negative ones included, is written.
            if (this.ProfileSendNominalInterval != 0)
            {
                _output.Write(1U, this.ProfileSendNominalInterval);
            }
        }
    }
}
