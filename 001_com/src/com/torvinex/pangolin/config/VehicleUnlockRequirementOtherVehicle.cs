/*
 * Holds a link to another vehicle record by id, used as the unlock requirement that
 * VehicleTemplate embeds under key 31. Only vehicle_id is serialised, under key 1 and only when
 * non-empty. The vehicle property resolves that id lazily with GetPlayerVehicleDatabaseById and
 * caches the result.
 */
namespace com.torvinex.pangolin.config {
  public class VehicleUnlockRequirementOtherVehicle : raksha.RakshaItem {
    private VehicleTemplate _vehicle;
    [System.ComponentModel.DefaultValueAttribute("")]
    public string vehicle_id = string.Empty;
    public VehicleUnlockRequirementOtherVehicle() {
    }
    public VehicleUnlockRequirementOtherVehicle(raksha.RakshaRoot root) : 
            base(root) {
    }
    /// <summary>
    /// The setter stores value.id before caching the object, so Write stays consistent with the
    /// assigned vehicle.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public VehicleTemplate vehicle {
      get {
        if (_IsPropertyDirty(_vehicle, vehicle_id)) {
          _vehicle = GetDb<GameConfig>().GetPlayerVehicleDatabaseById(vehicle_id);
        }
        return _vehicle;
      }
      set {
        vehicle_id = (null == value) ? string.Empty : value.id;
        _vehicle = value;
      }
    }
    protected override void ReadKey(int _key, raksha.ProtoInput _input) {
      switch (_key) {
        case 1:
          this.vehicle_id = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }
    public override void Write(raksha.ProtoOutput _output) {
      if ((false == string.IsNullOrEmpty(this.vehicle_id))) {
        _output.Write(1, this.vehicle_id);
      }
    }
  }
}
