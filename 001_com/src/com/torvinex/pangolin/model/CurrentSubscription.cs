/*
 * Describes the current subscription: order id, config id, start and expiry timestamps, and the
 * chests consumed under it. Keys 1, 2, 4, 5 and 6 are handled, and key 3 falls to the default
 * branch and is skipped. Write always emits the two ids and both timestamps, the timestamps
 * through WriteZ to match ReadLongZ. It skips only a null consumedChests array.
 */
using raksha;

namespace com.torvinex.pangolin.model
{
    public class CurrentSubscription : ProtoItem
    {
        public string orderId = string.Empty;

        public string subscriptionConfigId = string.Empty;

        public long subscriptionExpiryTimestamp;

        public long subscriptionStartTimestamp;

        /// <summary>
        /// Read as plain ConsumedChest objects with no creation callback, unlike the rewards inside
        /// each chest, which need Reward.ReadAndCreate.
        /// </summary>
        public ConsumedChest[] consumedChests = new ConsumedChest[0];

        public CurrentSubscription()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key) {
            case 1:
                orderId = _input.ReadString();
                break;
            case 2:
                subscriptionConfigId = _input.ReadString();
                break;
            case 4:
                subscriptionExpiryTimestamp = _input.ReadLongZ();
                break;
            case 5:
                consumedChests = (ConsumedChest[])_input.ReadObjects(typeof(ConsumedChest));
                break;
            case 6:
                subscriptionStartTimestamp = _input.ReadLongZ();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.orderId);
            _output.Write(2, this.subscriptionConfigId);
            _output.WriteZ(4, this.subscriptionExpiryTimestamp);
            if (this.consumedChests != null) {
                _output.Write(5, this.consumedChests);
            }
            _output.WriteZ(6, this.subscriptionStartTimestamp);
        }
    }
}
