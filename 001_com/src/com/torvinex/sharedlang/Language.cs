/*
 * Reads and writes one language by key: the id under key 1, the name under key 2 and the enabled
 * flag under key 3.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.sharedlang
{
    /// <summary>
    /// A language the game can be played in; a language not enabled is not offered.
    /// </summary>
    public class Language : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string name = string.Empty;
        [DefaultValue(false)]
        public bool enabled = false;

        public Language()
        {
        }

        public Language(RakshaRoot root) : base(root)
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
                // Key 3 is a varint; any non-zero value reads as true.
                case 3:
                    this.enabled = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The id is written even when empty, while the name is left out when empty and the
            // flag is sent only when true; a false flag reads back through the field's false
            // default.
            _output.Write(1U, this.id);
            if (!string.IsNullOrEmpty(this.name))
            {
                _output.Write(2U, this.name);
            }
            if (this.enabled != false)
            {
                _output.Write(3U, this.enabled);
            }
        }
    }
}
