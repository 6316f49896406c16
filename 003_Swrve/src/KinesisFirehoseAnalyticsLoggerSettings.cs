/// <summary>
/// Settings that the Firehose logger's Init passes to KinesisImplementationFactory.Construct: app
/// and identity pool ids, region, which implementation to build, batch size in bytes, and whether
/// to stamp dispatch times.
/// </summary>
public class KinesisFirehoseAnalyticsLoggerSettings : AnalyticsLoggerSettings
{
    public KinesisFirehoseAnalyticsLoggerSettings()
    {
    }

    public string AppId = string.Empty;

    public Amazon.RegionEndpoint RegionEndpoint;

    public string IdentityPoolId = string.Empty;

    public KinesisImplementation implementation;

    public enum KinesisImplementation
    {
        V1,
        V2
    }

    public int BatchSizeInBytes = 5 * 1024; // 5KB

    public bool SendEventDispatchTimes;
}
