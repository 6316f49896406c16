/*
 * Defines a drone: its identity and display name, unlock cost and unlock requirements, prefabs and
 * images, size and placement offsets, lifetime, weapon hardpoints, upgrade options, colors, and
 * optional charge and buff systems. ReadKey fills fields from numbered keys and skips unknown
 * ones. Write always emits the id, and emits every other field only when it differs from its
 * default or is not null. The cost, the requirements and the two systems are read as single nested
 * objects, and the array fields as object lists that replace the current arrays.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using System.ComponentModel;
  using raksha;

  public class DroneTemplate : RakshaItem
  {
    public string id = String.Empty;

    [DefaultValue("")]
    public string name = String.Empty;

    /// <summary>
    /// Null means no cost is set. Write then omits key 4, and a reader leaves the field null.
    /// </summary>
    [DefaultValue((string)null)]
    public Resource unlock_cost;

    public WeaponHardpointItem[] weaponHardpoints = new WeaponHardpointItem[0];

    /// <summary>
    /// The default path is written only when it has changed. A read with no key 6 keeps this
    /// literal.
    /// </summary>
    [DefaultValue("Sprites/Explosions/DroneExplosion_01")]
    public string explosionPrefab = "Sprites/Explosions/DroneExplosion_01";

    [DefaultValue("")]
    public string prefab = String.Empty;

    [DefaultValue(0f)]
    public float worldSize;

    public UpgradeItem[] upgradeOptions = new UpgradeItem[0];

    [DefaultValue(0f)]
    public float horizontalOffset;

    [DefaultValue(0f)]
    public float duration;

    /// <summary>
    /// True by default, so only false is written under key 15. A missing key reads back as true.
    /// </summary>
    [DefaultValue(true)]
    public bool permanent = true;

    [DefaultValue((string)null)]
    public VehicleUnlockRequirementOtherVehicle requireOtherVehicle;

    [DefaultValue((string)null)]
    public VehicleUnlockRequirementPlayerLevel requirePlayerLevel;

    [DefaultValue((string)null)]
    public VehicleUnlockRequirementStat requireStat;

    /// <summary>
    /// The field has no initializer, so it starts at the enum's zero value. Write skips it when it
    /// equals Linear, and a read with no key 19 leaves its starting value in place.
    /// </summary>
    [DefaultValue(DronePlacementType.Linear)]
    public DronePlacementType placementType;

    [DefaultValue(0f)]
    public float verticalOffset;

    public ColorTemplate[] colors = new ColorTemplate[0];

    /// <summary>
    /// Null unless key 22 is present. Write omits it when null.
    /// </summary>
    [DefaultValue((string)null)]
    public DroneChargeSystem droneChargeSystem;

    [DefaultValue((string)null)]
    public DroneBuffSystem droneBuffSystem;

    [DefaultValue("")]
    public string blurryImage = String.Empty;


    public DroneTemplate()
      : base()
    {
    }

    public DroneTemplate(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // Keys 3, 7, 8 and 10 have no case here and are skipped along with any other unknown key.
      switch (_key)
      {
        case 1:
          this.id = _input.ReadString();
          break;
        case 2:
          this.name = _input.ReadString();
          break;
        case 4:
          this.unlock_cost = (Resource)_input.ReadObject(typeof(Resource));
          break;
        case 5:
          // Array keys replace the current array with the objects read, rather than adding to it.
          this.weaponHardpoints = (WeaponHardpointItem[])_input.ReadObjects(typeof(WeaponHardpointItem));
          break;
        case 6:
          this.explosionPrefab = _input.ReadString();
          break;
        case 9:
          this.prefab = _input.ReadString();
          break;
        case 11:
          this.worldSize = _input.ReadFloat();
          break;
        case 12:
          this.upgradeOptions = (UpgradeItem[])_input.ReadObjects(typeof(UpgradeItem));
          break;
        case 13:
          this.horizontalOffset = _input.ReadFloat();
          break;
        case 14:
          this.duration = _input.ReadFloat();
          break;
        case 15:
          this.permanent = _input.ReadBool();
          break;
        case 16:
          this.requireOtherVehicle = (VehicleUnlockRequirementOtherVehicle)_input.ReadObject(typeof(VehicleUnlockRequirementOtherVehicle));
          break;
        case 17:
          this.requirePlayerLevel = (VehicleUnlockRequirementPlayerLevel)_input.ReadObject(typeof(VehicleUnlockRequirementPlayerLevel));
          break;
        case 18:
          this.requireStat = (VehicleUnlockRequirementStat)_input.ReadObject(typeof(VehicleUnlockRequirementStat));
          break;
        case 19:
          // Read as a uint and cast through int to the enum, mirroring the (uint) cast in Write.
          this.placementType = (DronePlacementType)(int)_input.ReadUint();
          break;
        case 20:
          this.verticalOffset = _input.ReadFloat();
          break;
        case 21:
          this.colors = (ColorTemplate[])_input.ReadObjects(typeof(ColorTemplate));
          break;
        case 22:
          this.droneChargeSystem = (DroneChargeSystem)_input.ReadObject(typeof(DroneChargeSystem));
          break;
        case 23:
          this.droneBuffSystem = (DroneBuffSystem)_input.ReadObject(typeof(DroneBuffSystem));
          break;
        case 24:
          this.blurryImage = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // The id is written unconditionally, even when it is empty.
      _output.Write(1, this.id);
      if (!String.IsNullOrEmpty(this.name))
      {
        _output.Write(2, this.name);
      }
      if (this.unlock_cost != null)
      {
        // Nested single objects are written with the third argument set to true, as in every
        // nested write in this class.
        _output.Write(4, this.unlock_cost, true);
      }
      // Arrays are skipped only when null. An empty array is still passed to Write.
      if (this.weaponHardpoints != null)
      {
        _output.Write(5, this.weaponHardpoints);
      }
      // Compared by string value against the same literal used in the initializer.
      if (this.explosionPrefab != "Sprites/Explosions/DroneExplosion_01")
      {
        _output.Write(6, this.explosionPrefab);
      }
      if (!String.IsNullOrEmpty(this.prefab))
      {
        _output.Write(9, this.prefab);
      }
      if (this.worldSize != 0)
      {
        _output.Write(11, this.worldSize);
      }
      if (this.upgradeOptions != null)
      {
        _output.Write(12, this.upgradeOptions);
      }
      if (this.horizontalOffset != 0)
      {
        _output.Write(13, this.horizontalOffset);
      }
      if (this.duration != 0)
      {
        _output.Write(14, this.duration);
      }
      // Only the non-default value false is written.
      if (!this.permanent)
      {
        _output.Write(15, this.permanent);
      }
      if (this.requireOtherVehicle != null)
      {
        _output.Write(16, this.requireOtherVehicle, true);
      }
      if (this.requirePlayerLevel != null)
      {
        _output.Write(17, this.requirePlayerLevel, true);
      }
      if (this.requireStat != null)
      {
        _output.Write(18, this.requireStat, true);
      }
      // The enum is skipped when it equals Linear, and otherwise written as a uint.
      if (this.placementType != DronePlacementType.Linear)
      {
        _output.Write(19, (uint)this.placementType);
      }
      if (this.verticalOffset != 0)
      {
        _output.Write(20, this.verticalOffset);
      }
      if (this.colors != null)
      {
        _output.Write(21, this.colors);
      }
      if (this.droneChargeSystem != null)
      {
        _output.Write(22, this.droneChargeSystem, true);
      }
      if (this.droneBuffSystem != null)
      {
        _output.Write(23, this.droneBuffSystem, true);
      }
      if (!String.IsNullOrEmpty(this.blurryImage))
      {
        _output.Write(24, this.blurryImage);
      }
    }
  }
}
