// Stand-in for the ad service the game shows video ads through (an outside SDK, not served here):
// it answers that no ad is ever available and none is playing, so Show never has one to play. Left
// out: loading and showing ads, rewards.

/// <summary>The kinds of ad.</summary>
public enum AdsType
{
    Interstitial,
    RewardedVideo
}

public class AdService
{
    public bool HasAdAvailable(AdsType type)
    {
        return false;
    }

    public bool IsPlayingAd(AdsType type)
    {
        return false;
    }

    /// <summary>Plays the available ad of the kind; there never is one.</summary>
    public void Show(AdsType type)
    {
    }
}
