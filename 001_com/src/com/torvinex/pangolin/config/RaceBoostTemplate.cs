/*
 * Holds a race boost's id, display strings, currency type, upsell ids, enabled flag and sort order
 * as nine keyed fields of the binary form. ReadKey fills each field by key and skips unknown keys.
 * Write emits the id every time and each other field only when set, so defaults such as an empty
 * name, ResourceType.NA, false or 0 are left out and read back as the initializers.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A boost the player can pick before a race, paid for with its own currency.
    /// </summary>
    public class RaceBoostTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string name = string.Empty;
        [DefaultValue("")]
        public string description = string.Empty;
        [DefaultValue("")]
        public string image = string.Empty;
        [DefaultValue("")]
        public string backgroundColour = string.Empty;
        [DefaultValue(ResourceType.NA)]
        public ResourceType quantityCurrency = ResourceType.NA;
        /// <summary>
        /// Kept as plain id strings; no property here resolves them to objects.
        /// </summary>
        public string[] upsells = new string[0];
        [DefaultValue(false)]
        public bool enabled = false;
        [DefaultValue(0)]
        public int order = 0;

        public RaceBoostTemplate()
        {
        }

        public RaceBoostTemplate(RakshaRoot root) : base(root)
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
                    this.name = _input.ReadString();
                    break;
                case 3:
                    this.description = _input.ReadString();
                    break;
                case 4:
                    this.image = _input.ReadString();
                    break;
                case 5:
                    this.backgroundColour = _input.ReadString();
                    break;
                case 6:
                    // The currency travels as an unsigned int and is cast back to ResourceType
                    // with no range check.
                    this.quantityCurrency = (ResourceType)_input.ReadUint();
                    break;
                case 7:
                    this.upsells = _input.ReadStrings();
                    break;
                case 8:
                    this.enabled = _input.ReadBool();
                    break;
                case 9:
                    this.order = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1U, this.id);
            if (!string.IsNullOrEmpty(this.name))
            {
                _output.Write(2U, this.name);
            }
            if (!string.IsNullOrEmpty(this.description))
            {
                _output.Write(3U, this.description);
            }
            if (!string.IsNullOrEmpty(this.image))
            {
                _output.Write(4U, this.image);
            }
            if (!string.IsNullOrEmpty(this.backgroundColour))
            {
                _output.Write(5U, this.backgroundColour);
            }
            // NA is the default, so it is left out and a reader without key 6 keeps NA.
            if (this.quantityCurrency != ResourceType.NA)
            {
                _output.Write(6U, (uint)this.quantityCurrency);
            }
            // Arrays are written whenever non-null, so an empty upsell list is still emitted,
            // while a null one is left out and reads back as the empty initializer.
            if (this.upsells != null)
            {
                _output.Write(7U, this.upsells);
            }
            // Only true is written; false is both the default and what a reader keeps when key 8
            // is absent.
            if (this.enabled != false)
            {
                _output.Write(8U, this.enabled);
            }
            if (this.order != 0)
            {
                _output.Write(9U, this.order);
            }
        }
    }
}
