/*
 * Caps how many times an item may be bought: the purchase record counted is keyed either by the
 * shop item's Id or by its Chest_id, as the requirement's ItemType selects.
 */
using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace Logic.Requirements {
    public class PurchaseLimitRequirementEvaluator : IRequirementEvaluator {
        readonly PurchaseLimitRequirement _requirement;

        public PurchaseLimitRequirementEvaluator(PurchaseLimitRequirement requirement) {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem) {
            // A MaxPurchases of zero or less means no limit, and the ItemType check below is then
            // skipped.
            if (_requirement.MaxPurchases <= 0) {
                return true;
            }

            string id;
            switch (_requirement.ItemType) {
                case PurchaseRecordType.ShopItemId:
                    id = shopItem.Id;
                    break;
                case PurchaseRecordType.IAPChestId:
                    id = shopItem.Chest_id;
                    break;
                default :
                    // Any other ItemType throws rather than passing or failing.
                    throw new ArgumentException(string.Format("{0} is Not recognized in PurchaseLimitRequirementEvaluator", _requirement.ItemType.ToString()));
            }

            PurchaseRecord purchaseRecord = profile.Stats.GetPurchaseRecord(id,_requirement.ItemType);
            // With no record yet the item is allowed; with MaxPurchases 3, a count of 2 passes and
            // 3 fails.
            return (purchaseRecord == null || purchaseRecord.PurchaseCount < _requirement.MaxPurchases);
        }
    }
}
