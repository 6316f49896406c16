using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// Met when the player's stat meets the condition.
    /// </summary>
    public class StatRequirement : Requirement
    {
        [DefaultValue(null)]
        public StatCondition StatCondition;
        private bool _rwself;

        public StatRequirement()
        {
        }

        public StatRequirement(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// This class's own fields are nested under key 2 and read into this same object with
        /// _rwself set; every other key belongs to the base.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1:
                        this.StatCondition = (StatCondition)_input.ReadObject(typeof(StatCondition));
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if (_key == 2)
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
                _output.Write(2U, (ProtoItem)this, true);
                _rwself = false;
                return;
            }
            if (this.StatCondition != null)
            {
                _output.Write(1U, this.StatCondition, true);
            }
        }
    }
}
