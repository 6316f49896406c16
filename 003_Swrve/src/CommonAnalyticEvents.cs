/// <summary>
/// Holds the key strings for analytics event parameters, grouped by section. Each key is the
/// section name, a colon and a field name. Each group class gives its section Name, a GROUP_ID
/// prefix, an All array of its keys, and a lazily created shared Instance from the generic base.
/// Analytics writes root, device and session keys from here into event dictionaries.
/// </summary>
public static class CommonAnalyticEvents {

  #region Base

  /// <summary>
  /// Lets code handle any group, for example walking its All keys, without knowing the concrete
  /// class.
  /// </summary>
  public interface IParameterGroupConfig {
    string Name { get; }
    string[] All { get; }
  }

  /// <summary>
  /// Each group passes itself as Concrete, so Instance returns that group's own type. The new()
  /// constraint needs a public parameterless constructor, which every subclass here gets
  /// implicitly.
  /// </summary>
  public abstract class ParameterGroupConfig<Concrete> : IParameterGroupConfig where Concrete : new() {
    public abstract string Name { get; }
    public abstract string[] All { get; }

    protected ParameterGroupConfig() { }

    private static Concrete instance;

    /// <summary>
    /// The instance is built on first access and then reused for that group.
    /// </summary>
    public static Concrete Instance {
      get {
        if (instance == null) {
          instance = new Concrete();
        }
        return instance;
      }
    }
  }

  // shared
  public const string Root = "root";
  /// <summary>
  /// Each section name also starts that section's keys before the separator, as with Device and
  /// "device:model".
  /// </summary>
  public const string Application = "application";
  public const string Attribution = "attribution";
  public const string Client = "client";
  public const string Device = "device";
  public const string Session = "session";
  public const string Attributes = "attributes";

  // event groups
  public const string Event_SessionStart = "session.start";

  public const string Event_SessionEnd = "session.end";

  public const string Event_Performance = "performance";
  public const string Event_Performance_Startup = "performance_startup";
  public const string Event_Performance_FPS_Buckets = "performance_fps_buckets";
  public const string Event_Performance_Loading = "performance_loading";

  /// <summary>
  /// Joins a section name to a field name; every GROUP_ID is a Name followed by this.
  /// </summary>
  public const string Separator = ":";

  #endregion Base

  #region Root

  public class RootParameters : ParameterGroupConfig<RootParameters> {
    public override string Name { get { return Root; } }

    /// <summary>
    /// A new array is built on each call, so callers may change it freely. The order differs from
    /// the declaration order below.
    /// </summary>
    public override string[] All {
      get {
        return new string[] { 
          EventType, EventId, EventTime, EventSequence, EventVersion, Testing, EventDispatchTime
        };
      }
    }

    /// <summary>
    /// Prefix that every key in the group starts with; it equals Name plus Separator.
    /// </summary>
    public const string GROUP_ID = "root:";

    public const string EventType = "root:event_type";
    public const string EventId = "root:event_id";
    public const string EventTime = "root:event_time";
    public const string EventSequence = "root:event_sequence";
    public const string EventVersion = "root:event_version";
    public const string Testing = "root:testing";

    /// <summary>
    /// The dispatch time field name without the "root:" prefix; it is not listed in All.
    /// </summary>
    public const string EventDispatchTimeId = "event_dispatch_time";
    public const string EventDispatchTime = "root:event_dispatch_time";
  }

  #endregion Root

  #region Application

  public class ApplicationParameters : ParameterGroupConfig<ApplicationParameters> {
    public override string Name { get { return Application; } }

    public override string[] All {
      get {
        return new string[] {
          AppId, AppVersion, ConfigVersion, UnityVersion, PackageName, Title
        };
      }
    }

    public const string GROUP_ID = "application:";

    public const string AppId = "application:app_id";
    public const string PackageName = "application:package_name";
    public const string Title = "application:title";
    public const string AppVersion = "application:app_version";
    public const string ConfigVersion = "application:config_version";
    public const string UnityVersion = "application:unity_version";
  }

  #endregion Application

  #region Attribution

  public class AttributionParameters : ParameterGroupConfig<AttributionParameters> {
    public override string Name { get { return Attribution; } }

    public override string[] All {
      get {
        return new string[] {
          Provider, Id
        };
      }
    }

    public const string GROUP_ID = "attribution:";

    public const string Provider = "attribution:provider";
    public const string Id = "attribution:id";
  }

  #endregion Attribution

  #region Client

  public class ClientParameters : ParameterGroupConfig<ClientParameters> {
    public override string Name { get { return Client; } }

    public override string[] All {
      get {
        return new string[] {
          PlayerId, PlayerLocalId, IpAddress, PlayerName, GameLanguage
        };
      }
    }

    public const string GROUP_ID = "client:";

    public const string PlayerId = "client:player_id";
    public const string PlayerLocalId = "client:player_local_id";
    public const string IpAddress = "client:ip_address";
    public const string PlayerName = "client:player_name";
    public const string GameLanguage = "client:game_language";
  }

  #endregion Client

  #region Device

  public class DeviceParameters : ParameterGroupConfig<DeviceParameters> {
    public override string Name { get { return Device; } }

    /// <summary>
    /// AddDeviceParameters fills only some of these; the SIM fields and Token are not set there.
    /// </summary>
    public override string[] All {
      get {
        return new string[] {
          AppStore, Timezone, LocaleCode, LocaleCountry, LocaleLanguage, OS, OSVersion, Model, Height, Width, DPI, SimOperator, SimCountry, SimCode, Token
        };
      }
    }

    public const string GROUP_ID = "device:";

    public const string AppStore = "device:app_store";
    public const string Timezone = "device:timezone";
    public const string LocaleCode = "device:locale";
    public const string LocaleCountry = "device:country";
    public const string LocaleLanguage = "device:language";
    public const string OS = "device:os";
    public const string OSVersion = "device:os_version";
    public const string Model = "device:model";

    public const string Height = "device:height";
    public const string Width = "device:width";
    public const string DPI = "device:dpi";
    public const string SimOperator = "device:sim_operator";
    public const string SimCountry = "device:sim_country";
    public const string SimCode = "device:sim_code";

    public const string Token = "device:token";
  }

  #endregion Device

  #region Session

  public class SessionParameters : ParameterGroupConfig<SessionParameters> {
    public override string Name { get { return Session; } }

    /// <summary>
    /// EndTime and Duration are left out of All. AddSessionEndParameters writes them, while
    /// AddSessionParameters writes SessionId and StartTime.
    /// </summary>
    public override string[] All {
      get {
        return new string[] {
          SessionId, StartTime, GameConfigVersion
        };
      }
    }

    public const string GROUP_ID = "session:";

    public const string SessionId = "session:session_id";
    public const string StartTime = "session:start_time";
    public const string EndTime = "session:end_time";
    public const string Duration = "session:duration";
    public const string GameConfigVersion = "session:config_version";
  }

  #endregion Session

  #region Performance Events

  public class PerformanceParameters : ParameterGroupConfig<PerformanceParameters> {
    /// <summary>
    /// The section name is "attributes", so these keys start with "attributes:" and not with the
    /// class name.
    /// </summary>
    public override string Name { get { return Attributes; } }

    public override string[] All {
      get {
        return new string[] {
          num_samples,

          min_fps, max_fps, average_fps,

          initial_battery, final_battery, battery_delta,
          initial_temperature, final_temperature, temperature_delta,

          startup_duration,

          loading_transition_id,
          loading_transition_first_duration, loading_transition_average_duration,

          fps_bucket_00_10, fps_bucket_10_15, fps_bucket_15_20,
          fps_bucket_20_25, fps_bucket_25_30, fps_bucket_30_35,
          fps_bucket_35_40, fps_bucket_40_45, fps_bucket_45_50,
          fps_bucket_50_55, fps_bucket_55_60, fps_bucket_60_plus
        };
      }
    }

    public const string GROUP_ID = "attributes:";

    public const string num_samples = "attributes:num_samples";

    public const string min_fps = "attributes:min_fps";
    public const string max_fps = "attributes:max_fps";
    public const string average_fps = "attributes:average_fps";

    public const string initial_battery = "attributes:initial_battery";
    public const string final_battery = "attributes:final_battery";
    public const string battery_delta = "attributes:battery_delta";

    public const string initial_temperature = "attributes:initial_temperature";
    public const string final_temperature = "attributes:final_temperature";
    public const string temperature_delta = "attributes:temperature_delta";

    public const string startup_duration = "attributes:startup_duration";

    public const string loading_transition_id = "attributes:loading_transition_id";
    public const string loading_transition_first_duration = "attributes:loading_transition_first_duration";
    public const string loading_transition_average_duration = "attributes:loading_transition_average_duration";

    /// <summary>
    /// Twelve bucket keys, listed in All in ascending order of the ranges in their names.
    /// </summary>
    public const string fps_bucket_00_10 = "attributes:fps_bucket_00_10";
    public const string fps_bucket_10_15 = "attributes:fps_bucket_10_15";
    public const string fps_bucket_15_20 = "attributes:fps_bucket_15_20";
    public const string fps_bucket_20_25 = "attributes:fps_bucket_20_25";
    public const string fps_bucket_25_30 = "attributes:fps_bucket_25_30";
    public const string fps_bucket_30_35 = "attributes:fps_bucket_30_35";
    public const string fps_bucket_35_40 = "attributes:fps_bucket_35_40";
    public const string fps_bucket_40_45 = "attributes:fps_bucket_40_45";
    public const string fps_bucket_45_50 = "attributes:fps_bucket_45_50";
    public const string fps_bucket_50_55 = "attributes:fps_bucket_50_55";
    public const string fps_bucket_55_60 = "attributes:fps_bucket_55_60";
    public const string fps_bucket_60_plus = "attributes:fps_bucket_60_plus";
  };

  #endregion Performance Events
}
