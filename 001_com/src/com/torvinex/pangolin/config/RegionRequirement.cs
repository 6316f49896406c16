using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// Met in the given region of the device.
    /// </summary>
    public class RegionRequirement : Requirement
    {
        [DefaultValue("")]
        public string Region = string.Empty;
        private bool _rwself;

        public RegionRequirement()
        {
        }

        public RegionRequirement(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// This class's own fields are nested under key 5 and read into this same object with
        /// _rwself set; every other key belongs to the base.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1:
                        this.Region = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if (_key == 5)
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
                _output.Write(5U, (ProtoItem)this, true);
                _rwself = false;
                return;
            }
            if (!string.IsNullOrEmpty(this.Region))
            {
                _output.Write(1U, this.Region);
            }
        }
    }
}
