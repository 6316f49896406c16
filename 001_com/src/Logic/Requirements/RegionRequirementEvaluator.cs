/*
 * Passes only when the region reported by PreciseLocale equals the requirement's region; the
 * profile and shop item are unused, so the result depends on the device alone.
 */
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    public class RegionRequirementEvaluator : IRequirementEvaluator
    {
        readonly RegionRequirement _requirement;

        public RegionRequirementEvaluator(RegionRequirement requirement)
        {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem)
        {
            return PreciseLocale.GetRegion() == _requirement.Region;
        }
    }
}
