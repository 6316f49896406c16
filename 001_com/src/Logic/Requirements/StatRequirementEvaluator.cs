/*
 * Passes when the profile's stats satisfy the requirement's StatCondition, as judged by the stats
 * object's CheckCondition; the shop item is unused.
 */
using com.torvinex.pangolin.config;

namespace Logic.Requirements {
    internal class StatRequirementEvaluator : IRequirementEvaluator {
        readonly StatRequirement _requirement;

        public StatRequirementEvaluator(StatRequirement requirement) {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem) {
            return profile.Stats.CheckCondition(_requirement.StatCondition);
        }
    }
}
