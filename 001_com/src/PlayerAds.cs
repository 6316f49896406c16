using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// The video ad event the player is offered. When the main menu opens and no timed offer stands, a
/// video event of the kinds shown there is offered (see CheckVideoEvents); an offer with a timer ends
/// when its time is up, one without stands until the main menu opens again.
/// </summary>
public class PlayerAds
{
    public enum VideoStates
    {
        Idle,
        Playing
    }

    public const string SponsorPrefab = "UIPrefabs/InterstitialSponsor";

    private readonly PlayerProfile profile;

    /// <summary>The offers made: today's, and the last one of each event, whose cooldown runs from it.</summary>
    private readonly List<VideoEntryTO> offers = new List<VideoEntryTO>();

    public PlayerAds(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public VideoEntryTO ActiveVideoEntry { get; private set; }

    public VideoStates VideoState { get; private set; }

    /// <summary>
    /// Plays an interstitial ad, after the sponsor's animation, when the ad service has one; the answer
    /// is whether it plays.
    /// </summary>
    public bool WatchInterstitial(out UIAnimSequence sponsorAnim)
    {
        sponsorAnim = null;
        if (!App.Instance.Ads.HasAdAvailable(AdsType.Interstitial))
        {
            return false;
        }
        sponsorAnim = App.Instance.RootUI.AddPrefabToLayer(Resources.Load<UIAnimSequence>(SponsorPrefab), App.Instance.RootUI.OverlayLayer);
        sponsorAnim.OnTriggerSequence();
        App.Instance.Ads.Show(AdsType.Interstitial);
        return true;
    }

    /// <summary>
    /// The main menu has opened: unless a timed offer stands, a video event of the kinds shown there
    /// (None, OnMainMenu, Interstitial) whose conditions hold, whose cooldown (seconds) has passed and
    /// whose daily count (0: no limit) is not used up today is picked by weighting. It becomes the
    /// active offer, with a timer when it has a duration, and AdEventEvent brings it to the pop-ups.
    /// </summary>
    public void CheckVideoEvents()
    {
        CheckAllEventDurations();
        if (ActiveVideoEntry != null && ActiveVideoEntry.HasTimer)
        {
            return;
        }
        var now = ServerTime.Now;
        var candidates = GameConfigHandler.Instance.Data.VideoEventDatabase.Where(t => t != null
            && (t.Event == VideoEventType.None || t.Event == VideoEventType.OnMainMenu || t.Event == VideoEventType.Interstitial)
            && t.Conditions.All(profile.Stats.CheckCondition) && CanOffer(t, now)).ToArray();
        var template = candidates.Length == 0 ? null : GameSessionModel.SelectWeighted(candidates, t => t.Weighting);
        if (template == null)
        {
            return;
        }
        ActiveVideoEntry = new VideoEntryTO
        {
            ActiveEvent = template.id,
            Event = template.Event,
            HasTimer = template.EventDuration > 0,
            StartMs = PlayerStats.ToMs(now),
            DurationSeconds = template.EventDuration
        };
        offers.RemoveAll(o => PlayerStats.FromMs(o.StartMs).Date != now.Date && o.ActiveEvent == template.id);
        offers.Add(ActiveVideoEntry);
        profile.MarkDirty();
        profile.EventBus.Fire(new AdEventEvent { VideoEntry = ActiveVideoEntry, VideoEvent = template });
    }

    private bool CanOffer(VideoEventTemplate template, DateTime now)
    {
        var made = offers.Where(o => o.ActiveEvent == template.id).ToList();
        return (made.Count == 0 || now >= PlayerStats.FromMs(made.Last().StartMs).AddSeconds(template.EventCooldown))
            && (template.DailyCount <= 0 || made.Count(o => PlayerStats.FromMs(o.StartMs).Date == now.Date) < template.DailyCount);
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
        offers.Clear();
        offers.AddRange(to.VideoOffers.Where(o => o != null));
        VideoState = VideoStates.Idle;
    }

    internal void Save(UserProfileTO to)
    {
        to.VideoEntry = ActiveVideoEntry;
        to.VideoOffers = offers.ToArray();
    }
}
