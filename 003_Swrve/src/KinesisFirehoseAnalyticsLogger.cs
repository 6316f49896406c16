/*
 * Unity component that implements the analytics logger interface by forwarding each call to an
 * implementation built from the settings passed to Init. Until Init runs, the forwarding methods
 * do nothing, except Stats, which reads the implementation directly. Unity's pause, destroy and
 * quit callbacks are passed on so the implementation can persist unsent events. LogEvent calls are
 * also dropped while Enabled is false.
 */
using System;
using System.Collections.Generic;
using Amazon;

public class KinesisFirehoseAnalyticsLogger : UnityEngine.MonoBehaviour, AnalyticsLogger
{
    private const string Channel = "Analytics/Kinesis";

    private IKinesisImplementation implementation;

    public TimeSpan BatchSendInterval = new TimeSpan(0, 1, 0);
    private bool loggingEnabled = true;

    public KinesisFirehoseAnalyticsLogger()
    {
    }

    public bool DebugStats { get; set; }

    public bool Enabled
    {
        get
        {
            return loggingEnabled;
        }
        set
        {
            loggingEnabled = value;
        }
    }

    private void Start()
    {
        // This line ensures that the dispatch() function will be called on the correct thread
        // We should only have one instance of this monobehaviour in each scene so this runs once
        Amazon.UnityInitializer.AttachToGameObject(gameObject);
    }

    /// <summary>
    /// If settings is not a KinesisFirehoseAnalyticsLoggerSettings, the cast yields null, and that
    /// null is what the factory receives.
    /// </summary>
    public void Init(AnalyticsLoggerSettings settings)
    {
        var kfSettings = settings as KinesisFirehoseAnalyticsLoggerSettings;
        implementation = KinesisImplementationFactory.Construct(kfSettings);
    }

    public void Flush()
    {
        if (implementation != null)
        {
            implementation.Flush();
        }
    }

    public void Purge()
    {
        if (implementation != null)
        {
            implementation.Purge();
        }
    }

    public AnalyticsStats Stats
    {
        get
        {
            return implementation.stats;
        }
    }

    public string LogChannel
    {
        get
        {
            return Channel;
        }
    }

    /// <summary>
    /// Unity calls this with true on pause and false on resume, and both values are forwarded.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (implementation != null)
        {
            implementation.Pause(pauseStatus);
        }
    }

    public void OnDestroy()
    {
        if (implementation != null)
        {
            implementation.Destroy();
        }
    }

    public void OnApplicationQuit()
    {
        if( implementation != null )
        {
            implementation.Quit();
        }
    }

    /// <summary>
    /// The Enabled check comes first, so events logged while disabled are never queued and cannot
    /// be sent later.
    /// </summary>
    public void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        if (!Enabled)
        {
            return;
        }

        if (implementation != null)
        {
            implementation.LogEvent(eventName, parameters);
        }
    }

    public void OnLoggedIn(string clide, string appVersion)
    {

    }

    /// <summary>
    /// Sending happens only when something calls this method. With DebugStats on, the stats are
    /// logged after each call.
    /// </summary>
    public void SendEvents()
    {
        if (implementation != null)
        {
            implementation.SendEvents();
        }

        if (DebugStats)
        {
            this.PrintStats();
        }
    }

    public void PrintStats()
    {
        Logger.DebugCh(Channel, "Stats", this.Stats);
    }

    public void StartSession()
    {
    }

    public void EndSession()
    {
    }
}
