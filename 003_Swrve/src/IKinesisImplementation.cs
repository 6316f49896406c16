/*
 * Contract for a Kinesis backend: destroy, quit and pause hooks, event logging, sending, flushing,
 * purging, and access to its stats.
 */
using System.Collections.Generic;

public interface IKinesisImplementation {
  void Destroy();

  void Quit();

  void Purge();

  void Flush();

  void Pause(bool pauseStatus);

  void LogEvent(string eventName, Dictionary<string, object> parameters);

  void SendEvents();

  AnalyticsStats stats { get; }
}
