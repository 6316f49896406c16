/// <summary>
/// Swrve app id and API key, read by SwrveLogger on first login.
/// </summary>
public class SwrveLoggerSettings : AnalyticsLoggerSettings
{ 
	public int AppId = 0;
	public string ApiKey = string.Empty;
}
