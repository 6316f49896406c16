/*
 * Analytics collects events through static TrackEvent overloads on a lazily created singleton. It
 * adds root, device and session fields to each event's parameter dictionary, and it lets an event
 * through only while the session is in the Started state. Events that pass are handed to
 * AnalyticsLoggerManager.instance, which queues them for the registered loggers. Session start,
 * flush, end and login calls are forwarded there too. StartSession must run before events are
 * tracked, otherwise they are reported as errors and dropped. PlayerPrefs keep a global event
 * sequence number and a per-event "already logged" flag across app runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * This class provides a mechanism to track analytic events.
 */
public class Analytics {

  /// <summary>
  /// The PlayerPrefs key for an event's logged flag is this prefix followed by the event name.
  /// </summary>
  private const string EVENT_PLAYERPREFS_PREFIX = "LoggedAnalyticEvent";

  /// <summary>
  /// DoStartSession moves to Started, DoFlushSession to Flushed and DoEndSession to Ended; only
  /// Started lets events through CanSendEventInSessionState.
  /// </summary>
  public enum AnalyticsSessionState {
    Unstarted,
    Started,
    Flushed,
    Ended
  }

  /// <summary>
  /// Supplies locale, region, DPI and app version here, and the ShouldSendAnalytics check in the
  /// manager's loop; it is public and static, so it can be replaced.
  /// </summary>
  public static BaseApplicationAnalytics ApplicationAnalytics = new BaseApplicationAnalytics();

  /// <summary>
  /// Held per instance, so a replacement installed through SetInstance starts again at Unstarted.
  /// </summary>
  private AnalyticsSessionState SessionState = AnalyticsSessionState.Unstarted;
  /// <summary>
  /// Set to a new GUID at construction and by DoGenerateSessionGUID, then copied into every event
  /// by AddSessionParameters.
  /// </summary>
  public Guid SessionId { get; private set; }

  /// <summary>
  /// Static, so it is shared by every instance. It stays null until the first AddSessionParameters
  /// call or DoGenerateSessionStartTime sets it.
  /// </summary>
  static DateTime? SessionStart = null;

  public Analytics() {
    SessionId = Guid.NewGuid();
  }

  /// <summary>
  /// Writes the root fields into the caller's dictionary in place, overwriting any keys of the same
  /// names. The sequence number is read from PlayerPrefs and written back incremented, so it keeps
  /// counting across runs: if 41 is stored, this event gets 41 and the next gets 42. Each call also
  /// draws a fresh event GUID and takes the current UTC time in Unix milliseconds.
  /// </summary>
  public static void AddRootParameters(string eventType, Dictionary<string, object> parameters) {
    int eventSequence = PlayerPrefs.GetInt("NUM_ANALYTICS_SENT", 0);

    parameters[CommonAnalyticEvents.RootParameters.EventType] = eventType;
    parameters[CommonAnalyticEvents.RootParameters.EventTime] = DateUtils.DateTimeToUnixMs(DateTime.UtcNow);
    parameters[CommonAnalyticEvents.RootParameters.EventId] = Guid.NewGuid();
    parameters[CommonAnalyticEvents.RootParameters.EventSequence] = eventSequence;
    parameters[CommonAnalyticEvents.RootParameters.EventVersion] = "1.0";
    parameters[CommonAnalyticEvents.RootParameters.EventDispatchTime] = DateUtils.DateTimeToUnixMs(DateTime.MaxValue);

    PlayerPrefs.SetInt("NUM_ANALYTICS_SENT", eventSequence + 1);
  }

  /// <summary>
  /// Writes device fields in place, with the store picked from Application.platform: "Apple" on iOS
  /// players, "Google" on Android, "Unknown" elsewhere. Convert.ToInt32 rounds the DPI half to
  /// even, so 326.5 becomes 326. The timezone is the standard name of the local zone, even while
  /// daylight saving is in effect.
  /// </summary>
  public static void AddDeviceParameters(Dictionary<string, object> parameters) {
    switch (Application.platform) {
      case RuntimePlatform.IPhonePlayer:
        parameters[CommonAnalyticEvents.DeviceParameters.AppStore] = "Apple";
        break;
      case RuntimePlatform.Android:
        parameters[CommonAnalyticEvents.DeviceParameters.AppStore] = "Google";
        break;
      default:
        parameters[CommonAnalyticEvents.DeviceParameters.AppStore] = "Unknown";
        break;
    }

    parameters[CommonAnalyticEvents.DeviceParameters.OS] = GetPlatform();
    parameters[CommonAnalyticEvents.DeviceParameters.OSVersion] = GetOS();
    parameters[CommonAnalyticEvents.DeviceParameters.Model] = GetModel();
    parameters[CommonAnalyticEvents.DeviceParameters.LocaleCode] = Analytics.ApplicationAnalytics.GetLanguageID();
    parameters[CommonAnalyticEvents.DeviceParameters.LocaleCountry] = Analytics.ApplicationAnalytics.GetRegion();
    parameters[CommonAnalyticEvents.DeviceParameters.LocaleLanguage] = Analytics.ApplicationAnalytics.GetLanguage();
    parameters[CommonAnalyticEvents.DeviceParameters.Width] = Screen.width;
    parameters[CommonAnalyticEvents.DeviceParameters.Height] = Screen.height;
    parameters[CommonAnalyticEvents.DeviceParameters.DPI] = Convert.ToInt32(Analytics.ApplicationAnalytics.GetScreenDpi());
    parameters[CommonAnalyticEvents.DeviceParameters.Timezone] = TimeZone.CurrentTimeZone.StandardName;
  }

  /// <summary>
  /// The first call fixes the shared start time, and later calls reuse it until
  /// DoGenerateSessionStartTime resets it. Calling GetInstance creates the singleton if none exists
  /// yet.
  /// </summary>
  public static void AddSessionParameters(Dictionary<string, object> parameters) {
    if (SessionStart == null) {
      SessionStart = DateTime.UtcNow;
    }
    parameters[CommonAnalyticEvents.SessionParameters.SessionId] = GetInstance().SessionId;
    parameters[CommonAnalyticEvents.SessionParameters.StartTime] = DateUtils.DateTimeToUnixMs((DateTime)SessionStart);
  }

  /// <summary>
  /// Duration is end minus start in milliseconds as a double: a start at 10:00:00.000 and an end at
  /// 10:01:30.500 give 90500. No duration is written when no start has been recorded, and the start
  /// time is not cleared here.
  /// </summary>
  public static void AddSessionEndParameters(Dictionary<string, object> parameters) {
    DateTime endTime = DateTime.UtcNow;
    parameters[CommonAnalyticEvents.SessionParameters.EndTime] = DateUtils.DateTimeToUnixMs(endTime);
    if (SessionStart != null) {
      parameters[CommonAnalyticEvents.SessionParameters.Duration] = (endTime - ((DateTime)SessionStart)).TotalMilliseconds;
    }
  }

  /// <summary>
  /// Shared path for every TrackEvent overload. A null dictionary is replaced by a new one, and
  /// root, device and session fields are added before any check. An event with an empty name, or
  /// sent outside Started, is not logged. With firstTimeOnly the event is logged only while its
  /// flag is still 0; otherwise it is always logged. The flag is then set to 1 either way, so a
  /// later firstTimeOnly call for that name is skipped, even in later runs.
  /// </summary>
  protected virtual void DoTrackEvent(string eventName, Dictionary<string, object> parameters, bool firstTimeOnly) {
    if (parameters == null) {
      parameters = new Dictionary<string, object>();
    }

    AddRootParameters(eventName, parameters);
    AddDeviceParameters(parameters);
    AddSessionParameters(parameters);

    bool canSend = CanSendEventInSessionState(eventName);
    if (String.IsNullOrEmpty(eventName)) {
      Logger.Warn("Trying to track an event with no names, ignoring");
      return;
    }
    if (!canSend) {
      return;
    }

    // GetInt returns 0 for a missing key, so a name never recorded counts as first time.
    bool firstTime = PlayerPrefs.GetInt(EVENT_PLAYERPREFS_PREFIX + eventName) == 0;
    if (firstTimeOnly) {
      if (firstTime) {
        DoLogEvent(eventName, parameters);
      }
    } else {
      // The "First_" copy and the regular event share the same dictionary object.
      if (ShouldSendFirstEvent(eventName) && firstTime) {
        DoLogEvent("First_" + eventName, parameters);
      }
      DoLogEvent(eventName, parameters);
    }

    PlayerPrefs.SetInt(EVENT_PLAYERPREFS_PREFIX + eventName, 1); // mark as sent
  }

  /// <summary>
  /// A failure reading the Unity property returns "unknown" instead of propagating; GetOS below
  /// does the same.
  /// </summary>
  private static string GetModel() {
    try {
      return SystemInfo.deviceModel;
    } catch {
      return "unknown";
    }
  }

  private static string GetOS() {
    try {
      return SystemInfo.operatingSystem;
    } catch {
      return "unknown";
    }
  }

  /// <summary>
  /// Android and iPhone players map to "Android" and "iOS"; any other platform uses its enum name,
  /// e.g. WindowsPlayer becomes "WindowsPlayer".
  /// </summary>
  private static string GetPlatform() {
    RuntimePlatform platform;
    try {
      platform = Application.platform;
    } catch {
      return "unknown";
    }

    switch (platform) {
      case RuntimePlatform.Android:
        return "Android";
      case RuntimePlatform.IPhonePlayer:
        return "iOS";
      default:
        return platform.ToString();
    }
  }

  /// <summary>
  /// The manager only enqueues the event; loggers receive it later from its coroutine or during
  /// EndSession. The dictionary is queued by reference, so callers should not reuse it after
  /// tracking. This method is virtual, so a subclass installed through SetInstance can redirect
  /// logging.
  /// </summary>
  protected virtual void DoLogEvent(string eventName, Dictionary<string, object> parameters) {
    AnalyticsLoggerManager.instance.LogEvent(eventName, parameters);
  }

  public const string QUANTITY_PARAM = "quantity";
  /// <summary>
  /// The quantity is stored as a string under "quantity", so 3 becomes "3".
  /// </summary>
  public static void TrackEvent(string eventName, int quantity) {
    Dictionary<string, object> parameters = new Dictionary<string, object>() {
      {QUANTITY_PARAM, string.Empty + quantity}
    };
    GetInstance().DoTrackEvent(eventName, parameters, false);
  }

  public static void TrackEvent(string eventName, bool firstTimeOnly, int quantity) {
    Dictionary<string, object> parameters = new Dictionary<string, object>() {
      {QUANTITY_PARAM, string.Empty + quantity}
    };
    GetInstance().DoTrackEvent(eventName, parameters, firstTimeOnly);
  }

  public static void TrackEvent(string eventName) {
    Dictionary<string, object> parameters = new Dictionary<string, object>();
    GetInstance().DoTrackEvent(eventName, parameters, false);
  }

  /// <summary>
  /// The caller's dictionary is filled in place and then queued, not copied.
  /// </summary>
  public static void TrackEvent(string eventName, Dictionary<string, object> parameters) {
    GetInstance().DoTrackEvent(eventName, parameters, false);
  }

  public static void TrackEvent(string eventName, bool firstTimeOnly) {
    Dictionary<string, object> parameters = new Dictionary<string, object>();
    GetInstance().DoTrackEvent(eventName, parameters, firstTimeOnly);
  }

  public static void TrackEvent(string eventName, Dictionary<string, object> parameters, bool firstTimeOnly) {
    GetInstance().DoTrackEvent(eventName, parameters, firstTimeOnly);
  }

  public static void EndSession() {
    GetInstance().DoEndSession();
  }

  public static void FlushSession() {
    GetInstance().DoFlushSession();
  }

  public static void Flush() {
    GetInstance().DoFlush();
  }

  /// <summary>
  /// Adds the logger as a component on the manager's GameObject and registers it. If a logger of
  /// exactly that type already exists, that logger is returned and the new settings are ignored.
  /// </summary>
  public static TLogger AddLogger<TLogger, TSettings>(TSettings settings, AnalyticsMapper mapper = null)
    where TLogger : MonoBehaviour, AnalyticsLogger
    where TSettings : AnalyticsLoggerSettings {
    return GetInstance().DoAddLogger<TLogger, TSettings>(settings, mapper);
  }

  public static TLogger FindLogger<TLogger>()
    where TLogger : MonoBehaviour, AnalyticsLogger {
    return AnalyticsLoggerManager.instance.FindLogger<TLogger>();
  }

  protected TLogger DoAddLogger<TLogger, TSettings>(TSettings settings, AnalyticsMapper mapper = null)
    where TLogger : MonoBehaviour, AnalyticsLogger
    where TSettings : AnalyticsLoggerSettings {
    return AnalyticsLoggerManager.instance.AddLogger<TLogger, TSettings>(settings, mapper);
  }

  /// <summary>
  /// Ends the session even from an unexpected state, after a warning. The manager first drains its
  /// queue. The null check covers the manager getter, which returns null after application quit
  /// when no manager exists.
  /// </summary>
  protected virtual void DoEndSession() {
    if (SessionState != AnalyticsSessionState.Started && SessionState != AnalyticsSessionState.Flushed) {
      Logger.WarnCh("Analytics", "Ending session from unexpected state '" + SessionState + "'.");
    }
    SessionState = AnalyticsSessionState.Ended;
    if (AnalyticsLoggerManager.instance != null) {
      AnalyticsLoggerManager.instance.EndSession();
    }
  }

  /// <summary>
  /// Flushed blocks further events until the next StartSession. The manager flushes and sends every
  /// logger's events but keeps its loop running.
  /// </summary>
  protected virtual void DoFlushSession() {
    if (SessionState != AnalyticsSessionState.Started) {
      Logger.WarnCh("Analytics", "Ending session from unexpected state '" + SessionState + "'.");
    }
    SessionState = AnalyticsSessionState.Flushed;
    AnalyticsLoggerManager.instance.FlushSession();
  }

  /// <summary>
  /// Leaves the session state unchanged, unlike DoFlushSession, so tracking continues afterwards.
  /// </summary>
  protected virtual void DoFlush() {
    if (SessionState != AnalyticsSessionState.Started) {
      Logger.WarnCh("Analytics", "Ending session from unexpected state '" + SessionState + "'.");
    }
    AnalyticsLoggerManager.instance.Flush();
  }

  /// <summary>
  /// IsEnabled returns true, so this always reaches DoStartSession.
  /// </summary>
  public static void StartSession() {
    if (IsEnabled) {
      GetInstance().DoStartSession();
    }
  }

  /// <summary>
  /// Takes the version from ApplicationAnalytics.GetAppVersion.
  /// </summary>
  public static void OnLoggedIn(String clide) {
    OnLoggedIn(clide, ApplicationAnalytics.GetAppVersion());
  }

  public static void GenerateSessionGUID() {
    GetInstance().DoGenerateSessionGUID();
  }

  public static void GenerateSessionStartTime() {
    GetInstance().DoGenerateSessionStartTime();
  }

  public static void OnLoggedIn(String clide, String appVersion) {
    GetInstance().DoOnLoggedIn(clide, appVersion);
  }

  protected virtual void DoGenerateSessionGUID() {
    SessionId = Guid.NewGuid();
  }

  /// <summary>
  /// Overwrites the shared start time used by later session and duration fields.
  /// </summary>
  protected virtual void DoGenerateSessionStartTime() {
    SessionStart = DateTime.UtcNow;
  }

  /// <summary>
  /// Restarts even from Started or Flushed, after a warning. While the manager's loop runs it
  /// ignores StartSession, so in that case only this state changes.
  /// </summary>
  protected virtual void DoStartSession() {
    if (SessionState != AnalyticsSessionState.Unstarted && SessionState != AnalyticsSessionState.Ended) {
      Logger.WarnCh("Analytics", "Starting session from unexpected state '" + SessionState + "'.");
    }
    SessionState = AnalyticsSessionState.Started;
    AnalyticsLoggerManager.instance.StartSession();
  }

  protected virtual void DoOnLoggedIn(String clide, String appVersion) {
    AnalyticsLoggerManager.instance.OnLoggedIn(clide, appVersion);
  }

  private int GetDaysBetween(DateTime lastDate, DateTime currentDate) {
    return (currentDate - lastDate).Days;
  }

  private bool ShouldSendFirstEvent(string eventName) {
    return false;
  }
  private string deviceToken;

  /// <summary>
  /// Only Started returns true. Unstarted is logged as an error, Flushed or Ended as a warning, and
  /// DoTrackEvent then drops the event.
  /// </summary>
  private bool CanSendEventInSessionState(string eventName) {
    bool canSend = false;
    switch (SessionState) {
      case AnalyticsSessionState.Unstarted:
        Logger.ErrorCh("Analytics", AnalyticsErrorCodes.Error, "Attempting to send analytic event "+eventName+" before analytics session has been started.");
        break;
      case AnalyticsSessionState.Started:
        canSend = true;
        break;
      case AnalyticsSessionState.Flushed:
      case AnalyticsSessionState.Ended:
        Logger.WarnCh("Analytics", 30, "Attempting to send analytic event "+eventName+" after analytics session has been flushed or ended.");
        break;
      default:
        Logger.ErrorCh("Analytics", AnalyticsErrorCodes.Error, "Attempting to send analytic event "+eventName+" but analytics session is in unexpeted state '"+SessionState+"'.");
        break;
    }
    return canSend;
  }

  public static bool IsEnabled {
    get { return true; }
  }

  /// <summary>
  /// Enable and Disable simply call StartSession and EndSession.
  /// </summary>
  public static void Enable() {
    StartSession();
  }

  public static void Disable() {
    EndSession();
  }

  public static bool IsStarted {
    get { return GetInstance().SessionState == AnalyticsSessionState.Started; }
  }

  /* ---------------------------------------------------------------------
  * INSTANCE BIT. AVOID MODIFYING.
  * ---------------------------------------------------------------------*/
  private static Analytics instance;

  /// <summary>
  /// Creates the singleton on first use from any static member and fetches the advertising ID once
  /// at that point.
  /// </summary>
  public static Analytics GetInstance() {
    if (instance == null) {
      instance = new Analytics();
      instance.deviceToken = UniqueDevice.GetAdvertisingId();
    }
    return instance;
  }

  /// <summary>
  /// Swaps in another instance, such as a subclass overriding the virtual Do methods. A new
  /// instance starts Unstarted with a new SessionId, while the static SessionStart carries over.
  /// </summary>
  public static void SetInstance(Analytics analytics) {
    instance = analytics;
  }

  public const string PERF_SECONDS_PARAM = "timing_seconds";
}
