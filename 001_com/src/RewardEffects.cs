using com.torvinex.pangolin.config;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The effect of a reward being collected: the place it comes from gives a short pulse for the
/// effect's duration, and its sound plays. It shows the reward; granting it is the profile's.
/// </summary>
public class RewardEffects : MonoBehaviour
{
    public string Sound = "collect";

    public class RewardEffectParameters
    {
        public readonly ResourceType Type;
        public readonly int Amount;
        public readonly float Duration;
        public readonly RectTransform Origin;

        public RewardEffectParameters(ResourceType type, int amount, float duration, RectTransform origin)
        {
            Type = type;
            Amount = amount;
            Duration = duration;
            Origin = origin;
        }
    }

    public void Play(RewardEffectParameters parameters)
    {
        App.Instance.Sound.Play(Sound);
        if (parameters.Origin != null)
        {
            parameters.Origin.DOPunchScale(Vector3.one * 0.2f, parameters.Duration, 5, 1f);
        }
    }
}
