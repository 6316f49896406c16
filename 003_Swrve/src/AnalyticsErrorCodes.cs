/// <summary>
/// Integer codes that separate general analytics errors from Kinesis-specific ones.
/// </summary>
public static class AnalyticsErrorCodes {
  public const int Error = 30;
  public const int KinesisError = 31;
}
