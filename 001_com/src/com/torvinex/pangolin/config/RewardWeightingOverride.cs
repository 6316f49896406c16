using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A change to how likely a reward is during an event.
    /// </summary>
    public class RewardWeightingOverride : RakshaItem
    {
        public RewardWeightingOverride()
        {
        }

        public RewardWeightingOverride(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
        }
    }
}
