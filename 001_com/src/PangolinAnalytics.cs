/// <summary>The game's analytics events.</summary>
public static class PangolinAnalytics
{
    /// <summary>A screen was shown to the player.</summary>
    public static void TrackAppView(string appViewName)
    {
        Logger.DebugCh("Analytics", "app view", appViewName);
    }
}
