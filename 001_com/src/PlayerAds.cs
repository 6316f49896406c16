using System;
using com.torvinex.pangolin.model;

/// <summary>
/// The video ad event the player is offered. An offer with a timer ends when its time is up.
/// </summary>
public class PlayerAds
{
    public enum VideoStates
    {
        Idle,
        Playing
    }

    private readonly PlayerProfile profile;

    public PlayerAds(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public VideoEntryTO ActiveVideoEntry { get; private set; }

    public VideoStates VideoState { get; private set; }

    /// <summary>
    /// Plays an interstitial ad, with the sponsor's animation, when the ad service has one. The ad
    /// service here never has one, so nothing plays and the answer is false.
    /// </summary>
    public bool WatchInterstitial(out UIAnimSequence sponsorAnim)
    {
        sponsorAnim = null;
        return false;
    }

    /// <summary>Drops the offer once its timer has run out.</summary>
    public void CheckAllEventDurations()
    {
        var entry = ActiveVideoEntry;
        if (entry != null && entry.HasTimer && ServerTime.Now >= EndTime(entry))
        {
            ActiveVideoEntry = null;
            profile.MarkDirty();
        }
    }

    /// <summary>When the offer's timer runs out.</summary>
    internal static DateTime EndTime(VideoEntryTO entry)
    {
        return PlayerStats.FromMs(entry.StartMs).AddSeconds(entry.DurationSeconds);
    }

    internal void Load(UserProfileTO to)
    {
        ActiveVideoEntry = to.VideoEntry;
        VideoState = VideoStates.Idle;
    }

    internal void Save(UserProfileTO to)
    {
        to.VideoEntry = ActiveVideoEntry;
    }
}
