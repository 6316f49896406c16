/*
 * Counters for analytics traffic. ToString shows the byte counts in kilobytes, rounded half away
 * from zero, so 1536 bytes shows as 2Kb. Reset sets all five counters to zero.
 */
using System;

public class AnalyticsStats {
  public int Events;
  public long BytesQueued;
  public long BytesSent;

  public int SendFailures;
  public int SendSuccesses;

  private int ToKB(long bytes) {
    return (int)Math.Round(bytes / 1024f, MidpointRounding.AwayFromZero);
  }

  public override string ToString() {
    return String.Format("Events: {0}, Queued: {1}Kb, Sent: {2}Kb, Success: {3}, Failures: {4}", Events, ToKB(BytesQueued), ToKB(BytesSent),
      SendSuccesses, SendFailures);
  }

  public void Reset() {
    Events = 0;
    BytesQueued = 0;
    BytesSent = 0;

    SendFailures = 0;
    SendSuccesses = 0;
  }
}
