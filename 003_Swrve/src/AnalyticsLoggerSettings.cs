/// <summary>
/// Empty settings type; it has only a parameterless constructor and holds no state.
/// </summary>
public class AnalyticsLoggerSettings
{
    public AnalyticsLoggerSettings()
    {
    }
}
