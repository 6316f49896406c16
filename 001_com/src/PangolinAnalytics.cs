/// <summary>The game's analytics events.</summary>
public static class PangolinAnalytics
{
    /// <summary>A screen was shown to the player.</summary>
    public static void TrackAppView(string appViewName)
    {
        Logger.DebugCh("Analytics", "app view", appViewName);
    }

    /// <summary>The player's properties (such as the language) changed.</summary>
    public static void TrackUserProperties()
    {
        Logger.DebugCh("Analytics", "user properties, language", DeviceSettings.Language);
    }

    /// <summary>A phase of an onboarding flow was shown.</summary>
    public static void TrackTutorial(string flowId, int phaseIndex, string phaseId)
    {
        Logger.DebugCh("Analytics", "tutorial", flowId, phaseIndex, phaseId);
    }

    /// <summary>An ad started.</summary>
    public static void TrackAdStart(AdsType type, int duration, string rewardId)
    {
        Logger.DebugCh("Analytics", "ad start", type, duration, rewardId);
    }
}
