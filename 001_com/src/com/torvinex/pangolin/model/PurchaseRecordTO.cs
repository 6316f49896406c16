/*
 * Records purchases of one item as its id, its record type, a count and the time of the last
 * purchase, under keys 1 to 4. It derives from ProtoItem and has only a parameterless constructor.
 * Write omits default-valued fields. For example, Id "x" with Type ShopItemId, PurchaseCount 3 and
 * LastPurchaseMs 0 writes only keys 1 and 3.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.model
{
    /// <summary>
    /// How often the player bought one shop item or chest, and when last.
    /// </summary>
    public class PurchaseRecordTO : ProtoItem
    {
        [DefaultValue("")]
        public string Id = string.Empty;
        /// <summary>
        /// ShopItemId is the default, so records of that type never carry key 2, and a new instance
        /// reads them back as ShopItemId.
        /// </summary>
        [DefaultValue(com.torvinex.pangolin.config.PurchaseRecordType.ShopItemId)]
        public com.torvinex.pangolin.config.PurchaseRecordType Type = com.torvinex.pangolin.config.PurchaseRecordType.ShopItemId;
        [DefaultValue(0)]
        public int PurchaseCount = 0;
        [DefaultValue(0L)]
        public long LastPurchaseMs = 0L;

        public PurchaseRecordTO()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.Id = _input.ReadString();
                    break;
                case 2:
                    // The uint is cast to PurchaseRecordType without a range check.
                    this.Type = (com.torvinex.pangolin.config.PurchaseRecordType)_input.ReadUint();
                    break;
                case 3:
                    this.PurchaseCount = _input.ReadInt();
                    break;
                case 4:
                    this.LastPurchaseMs = _input.ReadLong();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.Id))
            {
                _output.Write(1U, this.Id);
            }
            if (this.Type != com.torvinex.pangolin.config.PurchaseRecordType.ShopItemId)
            {
                _output.Write(2U, (uint)this.Type);
            }
            // A count of 0 is omitted. On read, the missing key leaves the initializer value 0.
            if (this.PurchaseCount != 0)
            {
                _output.Write(3U, this.PurchaseCount);
            }
            if (this.LastPurchaseMs != 0L)
            {
                _output.Write(4U, this.LastPurchaseMs);
            }
        }
    }
}
