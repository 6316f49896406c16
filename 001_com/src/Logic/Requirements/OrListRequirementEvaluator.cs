/*
 * Passes when any child requirement passes, checking children in order and stopping at the first
 * success; an empty child list fails.
 */
using com.torvinex.pangolin.config;

namespace Logic.Requirements {
    public class OrListRequirementEvaluator : IRequirementEvaluator {
        readonly OrListRequirement _requirement;

        public OrListRequirementEvaluator(OrListRequirement requirement) {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem) {
            for (int i = 0; i < _requirement.Requirements.Length; i++) {
                Requirement requirement = _requirement.Requirements[i];
                // Each child goes through Requirements.AreValid, so nested OR lists recurse and a
                // null child counts as passing.
                if (Requirements.AreValid(new[] {requirement}, profile, shopItem)) {
                    return true;
                }
            }
            return false;
        }
    }
}
