using System.Collections.Generic;
using com.torvinex.logger.logstash;
using UnityEngine;

/// <summary>
/// The game's analytics and log shipping, hosted by App: the back ends of the analytics named by
/// AnalyticsSettings.json, the session from start to quit with the player's id once logged in, the
/// performance session ticked every frame, and the logstash handler when LogstashSettings.json names a host.
/// </summary>
public partial class App
{
    private const string AnalyticsSettingsPath = "AnalyticsSettings";
    private const string LogstashSettingsPath = "LogstashSettings";

    private GamePerformanceAnalytics performance;

    /// <summary>The settings of the analytics back ends (no real keys: the stand-ins need none).</summary>
    private class AnalyticsSettings
    {
        public KinesisFirehoseAnalyticsLoggerSettings Firehose;
        public string CognitoRegion;
        public SwrveLoggerSettings Swrve;
        public bool UnityAnalytics;
    }

    private class LogstashSettings
    {
        public string Host;
        public int Port;
        public com.torvinex.logger.LogLevel MinErrorLevel = com.torvinex.logger.LogLevel.Error;
    }

    private void StartAnalytics()
    {
        var settings = JsonFx.Json.JsonReader.Deserialize<AnalyticsSettings>(Resources.Load<TextAsset>(AnalyticsSettingsPath).text);
        Analytics.ApplicationAnalytics = new GameApplicationAnalytics();
        settings.Firehose.RegionEndpoint = Amazon.RegionEndpoint.GetBySystemName(settings.CognitoRegion);
        Analytics.AddLogger<KinesisFirehoseAnalyticsLogger, KinesisFirehoseAnalyticsLoggerSettings>(settings.Firehose, new TorviNex.Analytics.CommonObjectSchema());
        Analytics.AddLogger<SwrveLogger, SwrveLoggerSettings>(settings.Swrve);
        if (settings.UnityAnalytics)
        {
            Analytics.AddLogger<UnityAnalyticsLogger, AnalyticsLoggerSettings>(new AnalyticsLoggerSettings());
        }
        Analytics.StartSession();
        performance = new GamePerformanceAnalytics();
        performance.StartSession();
    }

    private void EndAnalytics()
    {
        performance.EndSessionAndReport();
        Analytics.EndSession();
    }

    /// <summary>
    /// The log goes to the console, and its errors (or, as the settings say, its warnings too) to logstash
    /// when the settings name a host; offline the sender keeps them in its spool.
    /// </summary>
    private static com.torvinex.logger.ILogHandler[] LogHandlers()
    {
        var console = new com.torvinex.logger.ConsoleLogger();
        var asset = Resources.Load<TextAsset>(LogstashSettingsPath);
        var settings = asset != null ? JsonFx.Json.JsonReader.Deserialize<LogstashSettings>(asset.text) : null;
        if (settings == null || string.IsNullOrEmpty(settings.Host))
        {
            return new com.torvinex.logger.ILogHandler[] { console };
        }
        var logstash = new com.torvinex.logger.logstash.LogstashLogger(new LogstashLoggerSettings { Host = settings.Host, Port = settings.Port, MinErrorLevel = settings.MinErrorLevel, JsonSerializer = fields => MiniJSON.Json.Serialize(fields) });
        return new com.torvinex.logger.ILogHandler[] { console, logstash };
    }
}

/// <summary>What analytics tells of the game: its version, and the player's language and region.</summary>
public class GameApplicationAnalytics : BaseApplicationAnalytics
{
    public override string GetAppVersion()
    {
        return Application.version;
    }

    public override string GetLanguageID()
    {
        return Lang.CurrentLanguage;
    }

    public override string GetRegion()
    {
        return PreciseLocale.GetRegion();
    }
}

/// <summary>The game's performance telemetry: each report names the player and the game's version and language.</summary>
public class GamePerformanceAnalytics : PerformanceAnalytics
{
    public override void AddCommonParameters(Dictionary<string, object> parameters)
    {
        var profile = App.Instance.Profile;
        parameters[CommonAnalyticEvents.ClientParameters.PlayerId] = profile.ServerClide;
        parameters[CommonAnalyticEvents.ClientParameters.PlayerLocalId] = profile.LocalClide;
        parameters[CommonAnalyticEvents.ClientParameters.PlayerName] = profile.Name;
        parameters[CommonAnalyticEvents.ClientParameters.GameLanguage] = Lang.CurrentLanguage;
        parameters[CommonAnalyticEvents.ApplicationParameters.AppVersion] = Application.version;
    }
}
