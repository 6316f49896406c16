/*
 * Records the rewards handed out for one consumed chest, and when it was consumed. ReadObjects
 * uses Reward.ReadAndCreate to create each reward under key 3. Key 1 is not read and falls to
 * Skip. Write omits a zero timestamp and a null rewards array.
 */
using System.ComponentModel;
using raksha;
using raksha.Extension;
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.model
{
    public class ConsumedChest : ProtoItem
    {
        public Reward[] rewards = new Reward[0];

        [DefaultValue(0L)]
        public long consumeTimestamp = 0L;

        public ConsumedChest()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key) {
            case 2:
                consumeTimestamp = _input.ReadLongZ();
                break;
            case 3:
                rewards = (Reward[])_input.ReadObjects(typeof(Reward), Reward.ReadAndCreate);
                break;

            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.consumeTimestamp != 0L) {
                _output.WriteZ(2, this.consumeTimestamp);
            }
            if (this.rewards != null) {
                _output.Write(3, this.rewards);
            }
        }
    }
}
