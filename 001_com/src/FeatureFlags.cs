/// <summary>
/// Features that the game config switches on or off, each by a FeatureFlag record of the same id.
/// </summary>
public static class FeatureFlags
{
    public static bool Transformations
    {
        get { return IsEnabled("Transformations"); }
    }

    public static bool Crews
    {
        get { return IsEnabled("Crews"); }
    }

    public static bool AnimatedLeaderboard
    {
        get { return IsEnabled("AnimatedLeaderboard"); }
    }

    private static bool IsEnabled(string id)
    {
        var handler = GameConfigHandler.Instance;
        var flag = handler != null ? handler.Data.GetFeatureFlagDatabaseById(id) : null;
        return flag != null && flag.enabled;
    }
}
