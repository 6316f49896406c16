/*
 * Passes when the days since the profile's previous login, measured against server time, fall
 * inside the requirement's day range; the shop item is not used.
 */
using System;
using com.torvinex.pangolin.config;

namespace Logic.Requirements {
    public class DaysSinceLoginRequirementEvaluator : IRequirementEvaluator {
        readonly DaysSinceLoginRequirement _requirement;

        public DaysSinceLoginRequirementEvaluator(DaysSinceLoginRequirement requirement) {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem) {
            DateTime currentTime = ServerTime.Instance.GetCurrentTime();
            DateTime lastLoginTime = profile.Stats.PreviousLoginTime;   
            float daysSinceLogin = (float)(currentTime - lastLoginTime).TotalDays;  
            // MaxDays of zero or less removes the upper bound. With MinDays 3 and MaxDays 7, a gap
            // of 5.5 days passes and 8 fails.
            return daysSinceLogin >= _requirement.MinDays &&  
                   (_requirement.MaxDays <= 0 || daysSinceLogin <= _requirement.MaxDays);
        }
    }
}
