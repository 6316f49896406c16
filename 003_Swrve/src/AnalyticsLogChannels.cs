/// <summary>
/// Log channel names for analytics; each backend's channel sits under the shared "Analytics"
/// prefix, separated by a slash.
/// </summary>
public static class AnalyticsLogChannels {
  public const string Analytics      = "Analytics";
  public const string Kinesis        = "Analytics/Kinesis";
  public const string Swrve          = "Analytics/Swrve";
  public const string AWSMobile      = "Analytics/AWSMobile";
  public const string Unity          = "Analytics/Unity";
}
