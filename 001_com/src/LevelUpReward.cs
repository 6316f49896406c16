using System.Collections;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// One level of the level-up dialog's bracket: the level's first reward and whether it is
/// collected, ready (the level just reached) or still to come. The profile grants a level's rewards
/// when the level is reached; Reward shows them being collected.
/// </summary>
public class LevelUpReward : MonoBehaviour
{
    public enum RewardStates
    {
        Collected,
        Ready,
        Future
    }

    public RewardProxy Proxy;
    public GameObject CollectedMark;
    public GameObject ReadyMark;

    private LevelUpDialog dialog;
    private PlayerLevelTemplate level;

    public static LevelUpReward Create(LevelUpDialog dialog, PlayerLevelTemplate level, RectTransform parent)
    {
        var reward = Instantiate(ResourceCache.Load<LevelUpReward>("UIPrefabs/LevelUp/Reward"), parent, false);
        reward.level = level;
        reward.Proxy.gameObject.SetActive(level != null && level.Rewards.Length > 0);
        if (level != null && level.Rewards.Length > 0)
        {
            reward.Proxy.Set(level.Rewards[0]);
        }
        return reward;
    }

    public void Init(LevelUpDialog dialog)
    {
        this.dialog = dialog;
    }

    public void SetState(RewardStates state)
    {
        CollectedMark.SetActive(state == RewardStates.Collected);
        ReadyMark.SetActive(state == RewardStates.Ready);
    }

    public IEnumerator Reward(bool skip)
    {
        SetState(RewardStates.Collected);
        if (level == null)
        {
            yield break;
        }
        foreach (var reward in level.Rewards)
        {
            dialog.RewardEffects.Play(new RewardEffects.RewardEffectParameters(reward.type, reward.amount, 0.5f, transform as RectTransform));
            if (!skip)
            {
                yield return dialog.WaitNotSkipped(0.5f);
            }
        }
    }
}
