/*
 * Contract every analytics backend implements: setup, event logging, login and session hooks,
 * sending, flushing and purging, plus stats, a log channel and an on/off switch.
 */
using System.Collections.Generic;

public interface AnalyticsLogger {
  void Init(AnalyticsLoggerSettings settings);
  void LogEvent(string eventName, Dictionary<string, object> parameters);
  void OnLoggedIn(string clide, string appVersion);
  void SendEvents();
  void StartSession();
  void EndSession();
  void Flush();
  void Purge();
  AnalyticsStats Stats { get; }
  string LogChannel { get; }
  bool Enabled { get; set; }
}
