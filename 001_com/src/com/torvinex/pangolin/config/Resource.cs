/*
 * Holds an amount of one ResourceType: key 1 is the type as an unsigned int and key 2 the int
 * amount. Write leaves out NA and 0, so a default Resource writes nothing and reads back
 * unchanged.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// An amount of one resource: a cost, a price or a reward.
    /// </summary>
    public class Resource : RakshaItem
    {
        [DefaultValue(ResourceType.NA)]
        public ResourceType type = ResourceType.NA;
        [DefaultValue(0)]
        public int amount = 0;

        public Resource()
        {
        }

        public Resource(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // The cast from uint keeps any number, including ones with no named
                    // ResourceType.
                    this.type = (ResourceType)_input.ReadUint();
                    break;
                case 2:
                    this.amount = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.type != ResourceType.NA)
            {
                _output.Write(1U, (uint)this.type);
            }
            // Only 0 is dropped; a negative amount is non-zero and is written.
            if (this.amount != 0)
            {
                _output.Write(2U, this.amount);
            }
        }
    }
}
