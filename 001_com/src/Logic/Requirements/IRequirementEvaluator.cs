using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    /// <summary>Decides whether one requirement holds for the player (and the shop item it gates, if any).</summary>
    public interface IRequirementEvaluator
    {
        bool IsValid(PlayerProfile profile, ShopItemTemplate shopItem);
    }
}
