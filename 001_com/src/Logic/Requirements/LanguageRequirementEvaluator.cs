/*
 * Passes only when the app's current language equals the requirement's language; profile and shop
 * item are ignored, so the result can change without any profile change.
 */
using com.torvinex.pangolin.config;

namespace Logic.Requirements {
    public class LanguageRequirementEvaluator : IRequirementEvaluator {
        readonly LanguageRequirement _requirement;

        public LanguageRequirementEvaluator(LanguageRequirement requirement) {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem) {
            return Lang.CurrentLanguage == _requirement.Language;
        }
    }
}
