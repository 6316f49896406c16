/*
 * AnalyticsLoggerManager is a self-creating MonoBehaviour singleton that buffers analytics events
 * and passes them to registered logger components. LogEvent only enqueues. After StartSession, a
 * coroutine takes at most one event per frame, runs it through each logger's optional mapper and
 * hands it to that logger. Every 10 seconds of accumulated frame time it asks enabled loggers to
 * send. Flush calls make every logger flush and send at once, and EndSession drains the queue
 * before ending each logger and stopping the loop. Exceptions from a logger are caught and logged
 * at debug level, so the remaining loggers still run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class AnalyticsLoggerManager : MonoBehaviour {
  /// <summary>
  /// Seconds of accumulated frame time between periodic SendEvents(false) calls in the coroutine.
  /// </summary>
  private const int POSTING_INTERVAL_SECS = 10;

  public class LoggerSettings {
    public AnalyticsLogger Logger;
    public AnalyticsMapper Mapper;
  }

  private class EventData {
    public string eventName;
    public Dictionary<string, object> parameters;

    public EventData(string eventName, Dictionary<string, object> parameters) {
      this.eventName = eventName;
      this.parameters = parameters;
    }
  }

  private static AnalyticsLoggerManager _instance = null;
  private static GameObject _instanceGO = null;
  /// <summary>
  /// Set on quit so the instance getter stops creating a new manager during shutdown.
  /// </summary>
  private static bool _appQuit = false;

  private List<LoggerSettings> loggers = new List<LoggerSettings>();
  private bool isRunning;

  private Queue<EventData> queue = new Queue<EventData>();

  private static bool DefaultCanSendLogsFunc() {
    return true;
  }

  /// <summary>
  /// On first access it creates a GameObject that survives scene loads and adds this component to
  /// it; after quit it returns null if no manager exists.
  /// </summary>
  public static AnalyticsLoggerManager instance {
    get {
      if (_instance == null && !_appQuit) {
        Logger.DebugCh("Analytics", "Creating Analytics Logger Manager");

        _instanceGO = new GameObject("AnalyticsLoggerManager");
        _instance = _instanceGO.AddComponent<AnalyticsLoggerManager>();
        DontDestroyOnLoad(_instanceGO);
      }

      return _instance;
    }
  }

  // <summary>
  // This is used from within the code to enqueue events for logging -
  // for example when EventTrack has been called by user.
  // </summary>
  public void LogEvent(string eventName, Dictionary<string, object> parameters) {
    if (UnityEngine.Debug.isDebugBuild) {
      Logger.DebugCh("Analytics", "Adding Message to Queue: ", eventName, Json.Serialize(parameters));
    } else {
      Logger.DebugCh("Analytics", "Adding Message to Queue: ", eventName);
    }

    // Events wait in arrival order. StartSession clears the queue, so events queued before the
    // loop starts are discarded.
    queue.Enqueue(new EventData(eventName, parameters));
  }

  /// <summary>
  /// Does nothing while the loop is already running, so repeated calls do not start a second
  /// coroutine.
  /// </summary>
  public virtual void StartSession() {
    if (!isRunning) {

      Logger.LogCh("Analytics", "Start Session", UniqueDevice.Id);

      foreach (var logger in loggers) {
        try {
          logger.Logger.StartSession();
        } catch (Exception e) {
          Logger.DebugCh("Analytics", "Exception in analytics loop", e);
        }
      }

      // Make sure to clear our queue just in case (for example, after going from the game
      // scene to the marketplace scene), we were abandoned by GA plugin code without being
      // told that the user has logged in.
      queue.Clear();

      // Started by name so that StopCoroutine with the same name in EndSession can stop it.
      StartCoroutine("LogAndSendLoop_Coroutine");
      isRunning = true;
    }
  }

  public virtual void OnLoggedIn(String clide, String appVersion) {
    foreach (var logger in loggers) {
      try {
        logger.Logger.OnLoggedIn(clide, appVersion);
      } catch (Exception e) {
        Logger.DebugCh("Analytics", "Exception in ending session", e);
      }
    }
  }

  public virtual void Flush() {
    SendEvents(true);
  }

  public virtual void FlushSession() {
    SendEvents(true);
  }

  /// <summary>
  /// Processes every queued event synchronously, then flushes and sends, but only when the queue
  /// was non-empty. Each logger is ended after that.
  /// </summary>
  public virtual void EndSession() {
    if (isRunning) {
      // Make sure we do one last processing for all the past events before just exiting and do an
      // extra round of flushing just in case.
      if (queue.Count > 0) {
        while (queue.Count > 0) {
          ProcessNextQueuedEvent();
        }

        SendEvents(true);
      }

      foreach (var logger in loggers) {
        try {
          logger.Logger.EndSession();
        } catch (Exception e) {
          Logger.DebugCh("Analytics", "Exception in ending session", e);
        }
      }

      StopCoroutine("LogAndSendLoop_Coroutine");
      isRunning = false;
    }
  }

  void Awake() {
    // A second manager only produces an error; it is not destroyed.
    if (_instance != null && _instance != this) {
      Logger.ErrorCh("Analytics", AnalyticsErrorCodes.Error, "Seems like we have multiple AnalyticsLoggerManager game objects. Please delete from scene.");
      return;
    }
  }

  /// <summary>
  /// Ends the session when the singleton is destroyed, then clears the static references so the
  /// getter can build a new one unless the app is quitting.
  /// </summary>
  void OnDestroy() {
    if (_instance == this) {
      EndSession();

      _instance = null;
      _instanceGO = null;
    }
  }

  void OnApplicationQuit() {
    _appQuit = true;
  }

  /// <summary>
  /// Each frame in which ShouldSendAnalytics is true handles one event and adds that frame's time.
  /// Subtracting the interval keeps the remainder: a timer of 10.03 drops to 0.03. While
  /// ShouldSendAnalytics is false, neither the queue nor the timer advances.
  /// </summary>
  IEnumerator LogAndSendLoop_Coroutine() {
    float timer = 0.0f;
    while (true) {
      if (Analytics.ApplicationAnalytics.ShouldSendAnalytics()) {
        ProcessNextQueuedEvent();

        timer += Time.deltaTime;
        if (timer > POSTING_INTERVAL_SECS) {
          timer -= POSTING_INTERVAL_SECS;
          SendEvents(false);
        }
      }

      yield return null;
    }
  }

  private void ProcessNextQueuedEvent() {
    if (queue.Count > 0) {
      EventData sendEvent = queue.Dequeue();
      if (sendEvent != null) {
        LogEvent(sendEvent);
      }
    }
  }

  /// <summary>
  /// Each logger gets its mapper's output, or the shared original dictionary when it has no mapper.
  /// </summary>
  private void LogEvent(EventData sendEvent) {
    foreach (var logger in loggers) {
      try {
        Dictionary<string, object> mappedParameters = sendEvent.parameters;
        if (logger.Mapper != null) {
          mappedParameters = logger.Mapper.MapEvents(sendEvent.eventName, sendEvent.parameters);
        }
        if (UnityEngine.Debug.isDebugBuild) {
          Logger.DebugCh(logger.Logger.LogChannel, logger.Logger.LogChannel, sendEvent.eventName, "\n", Json.Serialize(mappedParameters));
        }
        logger.Logger.LogEvent(sendEvent.eventName, mappedParameters);
      } catch (Exception e) {
        Logger.DebugCh("Analytics", "Exception in analytics log event", e);
      }
    }
  }

  /// <summary>
  /// With flush set, every logger is flushed, even disabled ones; only enabled loggers send.
  /// </summary>
  private void SendEvents(bool flush) {
    foreach (var logger in loggers) {
      try {
        if (flush) {
          logger.Logger.Flush();
        }

        if (logger.Logger.Enabled) {
          logger.Logger.SendEvents();
        }
      } catch (Exception e) {
        Logger.DebugCh("Analytics", "Exception in analytics send events", e);
      }
    }
  }

  private void AddLogger(AnalyticsLogger logger, AnalyticsMapper mapper = null) {
    Logger.DebugCh("Analytics", "Adding new Logger of type '" + logger.GetType() + "'");

    loggers.Add(
        new LoggerSettings {
          Logger = logger,
          Mapper = mapper
        }
    );
  }

  /// <summary>
  /// Matches the exact runtime type, so a subclass of TLogger is not found; returns null when
  /// nothing matches.
  /// </summary>
  public TLogger FindLogger<TLogger>()
    where TLogger : MonoBehaviour, AnalyticsLogger {
    for (int i = 0; i < loggers.Count; i++) {
      var logger = loggers[i].Logger;
      var loggerType = logger.GetType();
      if (loggerType == typeof(TLogger)) {
        return (TLogger)logger;
      }
    }
    return null;
  }

  public TLogger AddLogger<TLogger, TSettings>(TSettings settings, AnalyticsMapper mapper = null)
    where TLogger : MonoBehaviour, AnalyticsLogger
    where TSettings : AnalyticsLoggerSettings {

    TLogger logger = FindLogger<TLogger>();
    if (logger != null) {
      string message = String.Format("Unable to add analytics logger of type {0} as one already exists.", typeof(TLogger).ToString());
      Logger.WarnCh("Analytics", message);
      return logger;
    } else {
      // The component goes on the manager's own GameObject and is initialised before it is
      // registered.
      logger = _instanceGO.AddComponent<TLogger>();
      logger.Init(settings);
      AddLogger(logger, mapper);
    }
    return logger;
  }

  public void NativeMessageToLoggerCallback(string message) {
    Logger.DebugCh("Analytics", message);
  }
}
