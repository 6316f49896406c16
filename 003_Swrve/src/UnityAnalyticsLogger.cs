/*
 * Analytics backend that forwards each event to Unity Analytics as a custom event, after dropping
 * parameters whose value is null. Setting Enabled to false makes LogEvent discard events. Init,
 * OnLoggedIn, StartSession, SendEvents and Flush do nothing; EndSession only calls the empty
 * SendEvents, and Purge throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityAnalyticsLogger : MonoBehaviour, AnalyticsLogger {

  private bool loggingEnabled = true;

  public bool Enabled {
    set { loggingEnabled = value; }
    get { return loggingEnabled; }
  }

  void Awake() {
  }

  public void Init(AnalyticsLoggerSettings settings) {
  }

  /// <summary>
  /// No statistics are kept here, so callers reading Stats get null.
  /// </summary>
  public AnalyticsStats Stats => null;

  public void LogEvent(string eventName, Dictionary<string, object> parameters) {
    if (!Enabled) {
      return;
    }
    
    // Building a separate dictionary leaves the caller's parameters unchanged while skipping null
    // values, e.g. {a:1, b:null} is sent as {a:1}.
    var filtered = new Dictionary<string, object>();

    foreach (var param in parameters) {
      if (param.Value == null) {
        continue;
      }
      filtered[param.Key] = param.Value;
    }
    
    if (eventName.StartsWith("UserPropChange")) {
    }
    
    UnityEngine.Analytics.Analytics.CustomEvent(eventName, filtered);
  }

  public void OnLoggedIn(string clide, string appVersion) {
    // ignored
  }

  public void StartSession() {
    // ignored
  }

  public void EndSession() {
    SendEvents();
  }

  public void SendEvents() {
    // ignored
  }

  public void Flush() {
    // ignored
  }

  public string LogChannel => AnalyticsLogChannels.Unity;

  public void Purge() {
    throw new NotImplementedException("cant purge");
  }
}
