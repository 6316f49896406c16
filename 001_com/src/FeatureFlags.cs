/// <summary>
/// Features that the game config switches on or off, each by a FeatureFlag record of the same id;
/// a flag with a requirement is on only while the current player meets it.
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
        if (flag == null || !flag.enabled)
        {
            return false;
        }
        if (flag.requirement == null)
        {
            return true;
        }
        var util = PlayerProfileUtil.Current;
        return util != null && util.Profile != null && Logic.Requirements.Requirements.IsValid(flag.requirement, util.Profile, null);
    }
}
