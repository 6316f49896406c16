/*
 * Passes when the days since the profile's last purchase day, measured against server time, lie
 * within the requirement's range, and fails outright when the stats hold no last purchase.
 */
using System;
using com.torvinex.pangolin.config;

namespace Logic.Requirements {
    public class DaysSincePurchaseRequirementEvaluator : IRequirementEvaluator {
        readonly DaysSincePurchaseRequirement _requirement;

        public DaysSincePurchaseRequirementEvaluator(DaysSincePurchaseRequirement requirement) {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem) {
            // This runs before the range test, so even MinDays 0 fails without a LastPurchaseStat.
            if (profile.Stats.LastPurchaseStat == null) {
                return false;
            }
            DateTime currentTime = ServerTime.Instance.GetCurrentTime();
            DateTime lastPurchaseDate = profile.Stats.LastPurchaseDay; 
            float daysSincePurchase = (float)(currentTime - lastPurchaseDate).TotalDays;  
            // Fractional days are kept, so 2.5 days passes MinDays 2; MaxDays of zero or less
            // means no upper limit.
            return daysSincePurchase >= _requirement.MinDays &&  
                   (_requirement.MaxDays <= 0 || daysSincePurchase <= _requirement.MaxDays);
        }
    }
}
