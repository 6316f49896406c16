using com.torvinex.pangolin.config;
using UnityEngine;

public static class RewardUtil
{
    /// <summary>The reward's amount; one that scales with the player's level is scaled by the current level's scale for its currency.</summary>
    public static int GetModifiedRewardAmountAtCurrentLevel(CurrencyReward reward)
    {
        int amount = reward.Currency.amount;
        var level = App.Instance.Profile.Resources.LevelConfig;
        if (!reward.ScalesWithPlayerLevel || level == null)
        {
            return amount;
        }
        switch (reward.Currency.type)
        {
            case ResourceType.SoftCurrency1: return Mathf.RoundToInt(amount * level.RewardScaleSoftCurrency1);
            case ResourceType.PremiumCurrency: return Mathf.RoundToInt(amount * level.RewardScalePremium);
            case ResourceType.Xp: return Mathf.RoundToInt(amount * level.RewardScaleXp);
            default: return amount;
        }
    }
}
