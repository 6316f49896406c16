using System.Collections.Generic;

/// <summary>The game's analytics events, each tracked by the analytics with the parameters its caller gives.</summary>
public static class PangolinAnalytics
{
    /// <summary>A screen was shown to the player.</summary>
    public static void TrackAppView(string appViewName)
    {
        Analytics.TrackEvent("app_view", new Dictionary<string, object> { { "app_view:name", appViewName } });
    }

    /// <summary>A phase of an onboarding flow was shown.</summary>
    public static void TrackTutorial(string flowId, int phaseIndex, string phaseId)
    {
        Analytics.TrackEvent("tutorial", new Dictionary<string, object> { { "tutorial:flow_id", flowId }, { "tutorial:phase_index", phaseIndex }, { "tutorial:phase_id", phaseId } });
    }

    /// <summary>An ad started.</summary>
    public static void TrackAdStart(AdsType type, int duration, string rewardId)
    {
        Analytics.TrackEvent("ad_start", new Dictionary<string, object> { { "ad:type", type.ToString() }, { "ad:duration", duration }, { "ad:reward_id", rewardId } });
    }

    /// <summary>The player's properties (the language) changed; user property events also reach Swrve's user updates.</summary>
    public static void TrackUserProperties()
    {
        Analytics.TrackEvent("UserPropChange", new Dictionary<string, object> { { "language", DeviceSettings.Language } });
    }
}
