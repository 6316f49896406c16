using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// Met when the game runs in the given language.
    /// </summary>
    public class LanguageRequirement : Requirement
    {
        [DefaultValue("")]
        public string Language = string.Empty;
        private bool _rwself;

        public LanguageRequirement()
        {
        }

        public LanguageRequirement(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// This class's own fields are nested under key 6 and read into this same object with
        /// _rwself set; every other key belongs to the base.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1:
                        this.Language = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if (_key == 6)
            {
                _rwself = true;
                _input.ReadObject((ProtoItem)this);
                _rwself = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!_rwself)
            {
                base.Write(_output);
                _rwself = true;
                _output.Write(6U, (ProtoItem)this, true);
                _rwself = false;
                return;
            }
            if (!string.IsNullOrEmpty(this.Language))
            {
                _output.Write(1U, this.Language);
            }
        }
    }
}
