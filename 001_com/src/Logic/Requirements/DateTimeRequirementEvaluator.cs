using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    public class DateTimeRequirementEvaluator : IRequirementEvaluator
    {
        readonly DateTimeRequirement _requirement;

        public DateTimeRequirementEvaluator(DateTimeRequirement requirement)
        {
            this._requirement = requirement;
        }

        /// <summary>Met while the server time lies between the requirement's start and end.</summary>
        public bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem)
        {
            return _requirement.ContainsDate(ServerTime.Now);
        }
    }
}
