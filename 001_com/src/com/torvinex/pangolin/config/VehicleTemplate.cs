/*
 * Holds one vehicle's configuration record and converts it to and from a keyed stream through the
 * raksha base class. ReadKey takes one numbered key at a time and stores the value into the
 * matching field. Write emits each field under that same number, leaving out fields that still
 * hold their default, so a reader falls back on the field initializer. Links to other config
 * records are kept as id strings, and the matching properties resolve those ids lazily through
 * GetDb<GameConfig>() and cache the result in private fields. The VehicleUnlockRequirement classes
 * are embedded here as sub-objects under keys 31 to 33.
 */
namespace com.torvinex.pangolin.config {
  /// <summary>
  /// ReadKey and Write share one set of key numbers, so a number must stay tied to one field and
  /// one value type. A stream written before a renumbering would be read into the wrong fields.
  /// </summary>
  public class VehicleTemplate : raksha.RakshaItem {
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int collisionDamage;

    [System.ComponentModel.DefaultValueAttribute(0)]
    public int health;

    /// <summary>
    /// Cache for the lootTable property. Neither ReadKey nor Write touches it; only lootTable_id is
    /// serialised.
    /// </summary>
    private LootTableTemplate _lootTable;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float worldSize;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float speed;

    // Cost to unlock a vehicle
    [System.ComponentModel.DefaultValueAttribute(null)]
    public Resource unlockCost;

    [System.ComponentModel.DefaultValueAttribute(0L)]
    public long pointsValue;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float level;

    /// <summary>
    /// Like _lootTable, these private fields are caches for the reference properties below, and the
    /// serialiser never reads or writes them.
    /// </summary>
    private MoveSequenceTemplate _moveSequence;

    private DestructionTemplate _destruction;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float weighting;

    [System.ComponentModel.DefaultValueAttribute(null)]
    public ExplodeSettings explodeSettings;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float minDistance;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float nextSpawnDelay;

    // Some vehicles want to scale with progression, others
    // do not.
    [System.ComponentModel.DefaultValueAttribute(HealthType.Scaling)]
    public HealthType healthType;

    [System.ComponentModel.DefaultValueAttribute(HandlingType.Fixed)]
    public HandlingType handlingType;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float handlingPosition;

    [System.ComponentModel.DefaultValueAttribute(null)]
    public VehicleUnlockRequirementOtherVehicle requireOtherVehicle;

    [System.ComponentModel.DefaultValueAttribute(null)]
    public VehicleUnlockRequirementPlayerLevel requirePlayerLevel;

    [System.ComponentModel.DefaultValueAttribute(null)]
    public VehicleUnlockRequirementStat requireStat;

    private ZoneTemplate _forcedZoneChange;

    private BuffTemplate _activeBuff;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float duration;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float playerDriveDistance;

    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool zoom;
    
    [System.ComponentModel.DefaultValueAttribute(HandlingDirection.Horizontal)]
    public HandlingDirection handlingDirection;

    [System.ComponentModel.DefaultValueAttribute(MissionTagType.NA)]
    public MissionTagType missionTag;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float weightingScalingFactor;


    [System.ComponentModel.DefaultValueAttribute(null)]
    public SpawnRestriction spawnRestriction;
  
    [System.ComponentModel.DefaultValueAttribute(null)]
    public WeaponSystem weaponSystem;

    [System.ComponentModel.DefaultValueAttribute(null)]
    public LevelSystem levelSystem;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float handlingDelay;

    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool hasLaneRestriction;

    [System.ComponentModel.DefaultValueAttribute(0f)]
    public float laneRestriction;

    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool tierFlagship;
  
    private SkinConfig _defaultSkin;

    [System.ComponentModel.DefaultValueAttribute(LiverySlot.None)]
    public LiverySlot defaultLivery;
    
    private Tag _Tag;
  
    /// <summary>
    /// Key 1, and the only field Write emits unconditionally, even when empty. The reference
    /// setters in this document copy value.id into the _id strings of the records that point here.
    /// </summary>
    public string id = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string name = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string prefab = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string explosionPrefab = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string lootTable_id = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string moveSequence_id = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string destruction_id = string.Empty;
  
    /// <summary>
    /// Array fields start as empty arrays rather than null. Write tests them only for null, so an
    /// empty array is still written under its key.
    /// </summary>
    public ColorTemplate[] Colors = new ColorTemplate[0];
  
    public UpgradeItem[] upgradeOptions = new UpgradeItem[0];
    
    /// <summary>
    /// Non-zero initializers like this one are mirrored in Write's comparison (1F here). A value of
    /// 1 is therefore never written, and a reader gets it back from this initializer.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(1F)]
    public float handlingMultiplier = 1f;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string forcedZoneChange_id = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string activeBuff_id = string.Empty;
  
    /// <summary>
    /// Defaults to 2. Write emits key 36 only when the count differs, so 0 or 3 are written
    /// explicitly while 2 is left out.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(2)]
    public int droneCount = 2;
  
    /// <summary>
    /// Defaults to true, so key 38 appears in the stream only when the value is false.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool permanent = true;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string explosionSfx = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string SFXLoop = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute(1F)]
    public float distanceScoreMultiplier = 1f;
  
    /// <summary>
    /// Write compares this against StatType.None rather than 0, which matches this initializer.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(StatType.None)]
    public StatType DodgedStat = StatType.None;
  
    /// <summary>
    /// Write leaves out exactly 0.5, and reading then restores 0.5 from this initializer; any other
    /// value, such as 0.25, is written under key 52.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(0.5F)]
    public float DodgeAwardDelay = 0.5f;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string armorPrefab = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string shieldPrefab = string.Empty;
  
    public VehicleLiveryTemplate[] liveries = new VehicleLiveryTemplate[0];
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string defaultSkin_id = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string specular = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute(EventPrefabOverrideType.None)]
    public EventPrefabOverrideType eventPrefabOverride = EventPrefabOverrideType.None;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string Tag_id = string.Empty;
  
    [System.ComponentModel.DefaultValueAttribute("")]
    public string vfxOverlayPrefab = string.Empty;
  
    public VehicleTemplate() {
    }
    /// <summary>
    /// Hands root to the RakshaItem base. GetDb, which the reference properties use, is a
    /// base-class member.
    /// </summary>
    public VehicleTemplate(raksha.RakshaRoot root) : 
            base(root) {
    }
    /// <summary>
    /// Resolves lootTable_id on demand. When _IsPropertyDirty returns true for the cached object
    /// and the current id, the getter replaces the cache with
    /// GetLootTableDatabaseById(lootTable_id); otherwise it returns the cache unchanged. The setter
    /// first stores value.id (or an empty string for null) and then caches the object, so Write,
    /// which serialises only lootTable_id, stays in step with the assigned object. JsonIgnore keeps
    /// the resolved object out of JSON, leaving the id as the only stored link.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public LootTableTemplate lootTable {
      get {
        if (_IsPropertyDirty(_lootTable, lootTable_id)) {
          _lootTable = GetDb<GameConfig>().GetLootTableDatabaseById(lootTable_id);
        }
        return _lootTable;
      }
      set {
        lootTable_id = (null == value) ? string.Empty : value.id;
        _lootTable = value;
      }
    }
    /// <summary>
    /// Same lazy pattern, looked up with GetMoveSequenceDatabaseById. Assigning moveSequence_id
    /// directly bypasses this setter, so whether the getter reloads then depends only on
    /// _IsPropertyDirty.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public MoveSequenceTemplate moveSequence {
      get {
        if (_IsPropertyDirty(_moveSequence, moveSequence_id)) {
          _moveSequence = GetDb<GameConfig>().GetMoveSequenceDatabaseById(moveSequence_id);
        }
        return _moveSequence;
      }
      set {
        moveSequence_id = (null == value) ? string.Empty : value.id;
        _moveSequence = value;
      }
    }
    /// <summary>
    /// Same lazy pattern, resolved from destruction_id with GetDestructionDatabaseById.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public DestructionTemplate destruction {
      get {
        if (_IsPropertyDirty(_destruction, destruction_id)) {
          _destruction = GetDb<GameConfig>().GetDestructionDatabaseById(destruction_id);
        }
        return _destruction;
      }
      set {
        destruction_id = (null == value) ? string.Empty : value.id;
        _destruction = value;
      }
    }
    /// <summary>
    /// Same lazy pattern, resolved from forcedZoneChange_id with GetZoneDatabaseById.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public ZoneTemplate forcedZoneChange {
      get {
        if (_IsPropertyDirty(_forcedZoneChange, forcedZoneChange_id)) {
          _forcedZoneChange = GetDb<GameConfig>().GetZoneDatabaseById(forcedZoneChange_id);
        }
        return _forcedZoneChange;
      }
      set {
        forcedZoneChange_id = (null == value) ? string.Empty : value.id;
        _forcedZoneChange = value;
      }
    }
    /// <summary>
    /// Same lazy pattern, resolved from activeBuff_id with GetBuffDatabaseById.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public BuffTemplate activeBuff {
      get {
        if (_IsPropertyDirty(_activeBuff, activeBuff_id)) {
          _activeBuff = GetDb<GameConfig>().GetBuffDatabaseById(activeBuff_id);
        }
        return _activeBuff;
      }
      set {
        activeBuff_id = (null == value) ? string.Empty : value.id;
        _activeBuff = value;
      }
    }
    /// <summary>
    /// Same lazy pattern, resolved from defaultSkin_id with GetSkinConfigById.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public SkinConfig defaultSkin {
      get {
        if (_IsPropertyDirty(_defaultSkin, defaultSkin_id)) {
          _defaultSkin = GetDb<GameConfig>().GetSkinConfigById(defaultSkin_id);
        }
        return _defaultSkin;
      }
      set {
        defaultSkin_id = (null == value) ? string.Empty : value.id;
        _defaultSkin = value;
      }
    }
    /// <summary>
    /// Same lazy pattern, resolved from Tag_id with GetTagById.
    /// </summary>
    [JsonFx.Json.JsonIgnoreAttribute()]
    public Tag Tag {
      get {
        if (_IsPropertyDirty(_Tag, Tag_id)) {
          _Tag = GetDb<GameConfig>().GetTagById(Tag_id);
        }
        return _Tag;
      }
      set {
        Tag_id = (null == value) ? string.Empty : value.id;
        _Tag = value;
      }
    }
    /// <summary>
    /// Takes one key at a time. Each case must read exactly the value type that Write used for that
    /// key, or the rest of the stream is misread. Keys absent from the stream leave their fields at
    /// the initializer values, which is what allows Write to omit defaults.
    /// </summary>
    protected override void ReadKey(int _key, raksha.ProtoInput _input) {
      switch (_key) {
        case 1:
          this.id = _input.ReadString();
          break;
        case 2:
          this.name = _input.ReadString();
          break;
        case 3:
          this.collisionDamage = _input.ReadInt();
          break;
        case 4:
          this.health = _input.ReadInt();
          break;
        case 5:
          this.prefab = _input.ReadString();
          break;
        case 6:
          this.explosionPrefab = _input.ReadString();
          break;
        case 7:
          this.lootTable_id = _input.ReadString();
          break;
        // Keys 8, 11, 14, 16, 25, 26, 43, 47 and 48 have no case. If they appear, they fall to the
        // default branch and are skipped.
        case 9:
          this.worldSize = _input.ReadFloat();
          break;
        case 10:
          this.speed = _input.ReadFloat();
          break;
        case 12:
          // Sub-objects are built by ReadObject from the given type and cast back. The arrays
          // under keys 20, 22 and 61 use ReadObjects in the same way.
          this.unlockCost = ((Resource)(_input.ReadObject(typeof(Resource))));
          break;
        case 13:
          this.pointsValue = _input.ReadLong();
          break;
        case 15:
          this.level = _input.ReadFloat();
          break;
        case 17:
          this.moveSequence_id = _input.ReadString();
          break;
        case 18:
          this.destruction_id = _input.ReadString();
          break;
        case 19:
          this.weighting = _input.ReadFloat();
          break;
        case 20:
          this.Colors = ((ColorTemplate[])(_input.ReadObjects(typeof(ColorTemplate))));
          break;
        case 21:
          this.explodeSettings = ((ExplodeSettings)(_input.ReadObject(typeof(ExplodeSettings))));
          break;
        case 22:
          this.upgradeOptions = ((UpgradeItem[])(_input.ReadObjects(typeof(UpgradeItem))));
          break;
        case 23:
          this.minDistance = _input.ReadFloat();
          break;
        case 24:
          this.nextSpawnDelay = _input.ReadFloat();
          break;
        case 27:
          // Enums arrive as unsigned integers and are cast without a range check, so an unknown
          // number becomes an unnamed enum value rather than an error.
          this.healthType = ((HealthType)(_input.ReadUint()));
          break;
        case 28:
          this.handlingType = ((HandlingType)(_input.ReadUint()));
          break;
        case 29:
          this.handlingPosition = _input.ReadFloat();
          break;
        case 30:
          this.handlingMultiplier = _input.ReadFloat();
          break;
        case 31:
          this.requireOtherVehicle = ((VehicleUnlockRequirementOtherVehicle)(_input.ReadObject(typeof(VehicleUnlockRequirementOtherVehicle))));
          break;
        case 32:
          this.requirePlayerLevel = ((VehicleUnlockRequirementPlayerLevel)(_input.ReadObject(typeof(VehicleUnlockRequirementPlayerLevel))));
          break;
        case 33:
          this.requireStat = ((VehicleUnlockRequirementStat)(_input.ReadObject(typeof(VehicleUnlockRequirementStat))));
          break;
        case 34:
          this.forcedZoneChange_id = _input.ReadString();
          break;
        case 35:
          this.activeBuff_id = _input.ReadString();
          break;
        case 36:
          this.droneCount = _input.ReadInt();
          break;
        case 37:
          this.duration = _input.ReadFloat();
          break;
        case 38:
          this.permanent = _input.ReadBool();
          break;
        case 39:
          this.playerDriveDistance = _input.ReadFloat();
          break;
        case 40:
          this.zoom = _input.ReadBool();
          break;
        case 41:
          this.handlingDirection = ((HandlingDirection)(_input.ReadUint()));
          break;
        case 42:
          this.missionTag = ((MissionTagType)(_input.ReadUint()));
          break;
        case 44:
          this.weightingScalingFactor = _input.ReadFloat();
          break;
        case 45:
          this.explosionSfx = _input.ReadString();
          break;
        case 46:
          this.SFXLoop = _input.ReadString();
          break;
        case 49:
          this.spawnRestriction = ((SpawnRestriction)(_input.ReadObject(typeof(SpawnRestriction))));
          break;
        case 50:
          this.distanceScoreMultiplier = _input.ReadFloat();
          break;
        case 51:
          this.DodgedStat = ((StatType)(_input.ReadUint()));
          break;
        case 52:
          this.DodgeAwardDelay = _input.ReadFloat();
          break;
        case 53:
          this.weaponSystem = ((WeaponSystem)(_input.ReadObject(typeof(WeaponSystem))));
          break;
        case 54:
          this.levelSystem = ((LevelSystem)(_input.ReadObject(typeof(LevelSystem))));
          break;
        case 55:
          this.handlingDelay = _input.ReadFloat();
          break;
        case 56:
          this.hasLaneRestriction = _input.ReadBool();
          break;
        case 57:
          this.laneRestriction = _input.ReadFloat();
          break;
        case 58:
          this.armorPrefab = _input.ReadString();
          break;
        case 59:
          this.shieldPrefab = _input.ReadString();
          break;
        case 60:
          this.tierFlagship = _input.ReadBool();
          break;
        case 61:
          this.liveries = ((VehicleLiveryTemplate[])(_input.ReadObjects(typeof(VehicleLiveryTemplate))));
          break;
        case 62:
          this.defaultSkin_id = _input.ReadString();
          break;
        case 63:
          this.defaultLivery = ((LiverySlot)(_input.ReadUint()));
          break;
        case 64:
          this.specular = _input.ReadString();
          break;
        case 65:
          this.eventPrefabOverride = ((EventPrefabOverrideType)(_input.ReadUint()));
          break;
        case 66:
          this.Tag_id = _input.ReadString();
          break;
        case 67:
          this.vfxOverlayPrefab = _input.ReadString();
          break;
        // Skip consumes the value of an unrecognised key, so reading goes on with the next key
        // instead of misreading it as one.
        default:
          _input.Skip();
          break;
      }
    }
    /// <summary>
    /// Emits keys in ascending order, each under the number ReadKey uses. Apart from id, a field is
    /// written only when it differs from the value it would have after a read without that key. For
    /// example, a vehicle with health 0 and speed 12.5 writes key 10 but not key 4, and reading it
    /// back leaves health at 0.
    /// </summary>
    public override void Write(raksha.ProtoOutput _output) {
      // Written even when empty, so every record carries key 1.
      _output.Write(1, this.id);
      if ((false == string.IsNullOrEmpty(this.name))) {
        _output.Write(2, this.name);
      }
      if ((0 != this.collisionDamage)) {
        _output.Write(3, this.collisionDamage);
      }
      if ((0 != this.health)) {
        _output.Write(4, this.health);
      }
      if ((false == string.IsNullOrEmpty(this.prefab))) {
        _output.Write(5, this.prefab);
      }
      if ((false == string.IsNullOrEmpty(this.explosionPrefab))) {
        _output.Write(6, this.explosionPrefab);
      }
      if ((false == string.IsNullOrEmpty(this.lootTable_id))) {
        _output.Write(7, this.lootTable_id);
      }
      // Float tests are exact comparisons. -0f equals 0F and is omitted, while any non-zero value,
      // however small, is written.
      if ((0F != this.worldSize)) {
        _output.Write(9, this.worldSize);
      }
      if ((0F != this.speed)) {
        _output.Write(10, this.speed);
      }
      if ((null != this.unlockCost)) {
        // Nested records are written as ProtoItems with the trailing true argument, and only when
        // non-null. A missing key therefore reads back as null.
        _output.Write(12, ((raksha.ProtoItem)(this.unlockCost)), true);
      }
      if ((0 != this.pointsValue)) {
        _output.Write(13, this.pointsValue);
      }
      if ((0F != this.level)) {
        _output.Write(15, this.level);
      }
      if ((false == string.IsNullOrEmpty(this.moveSequence_id))) {
        _output.Write(17, this.moveSequence_id);
      }
      if ((false == string.IsNullOrEmpty(this.destruction_id))) {
        _output.Write(18, this.destruction_id);
      }
      if ((0F != this.weighting)) {
        _output.Write(19, this.weighting);
      }
      // Only null is tested here, so the empty-array initializer still produces key 20 with no
      // elements; keys 22 and 61 behave the same way.
      if ((null != this.Colors)) {
        _output.Write(20, ((raksha.ProtoItem[])(this.Colors)));
      }
      if ((null != this.explodeSettings)) {
        _output.Write(21, ((raksha.ProtoItem)(this.explodeSettings)), true);
      }
      if ((null != this.upgradeOptions)) {
        _output.Write(22, ((raksha.ProtoItem[])(this.upgradeOptions)));
      }
      if ((0F != this.minDistance)) {
        _output.Write(23, this.minDistance);
      }
      if ((0F != this.nextSpawnDelay)) {
        _output.Write(24, this.nextSpawnDelay);
      }
      // Enums are written as uint only when their numeric value is non-zero, and ReadKey casts the
      // same uint back.
      if ((0U != ((uint)(this.healthType)))) {
        _output.Write(27, ((uint)(this.healthType)));
      }
      if ((0U != ((uint)(this.handlingType)))) {
        _output.Write(28, ((uint)(this.handlingType)));
      }
      if ((0F != this.handlingPosition)) {
        _output.Write(29, this.handlingPosition);
      }
      // Compared with 1F, the initializer of handlingMultiplier. A value of 1 is left out and
      // comes back from that initializer on read.
      if ((1F != this.handlingMultiplier)) {
        _output.Write(30, this.handlingMultiplier);
      }
      if ((null != this.requireOtherVehicle)) {
        _output.Write(31, ((raksha.ProtoItem)(this.requireOtherVehicle)), true);
      }
      if ((null != this.requirePlayerLevel)) {
        _output.Write(32, ((raksha.ProtoItem)(this.requirePlayerLevel)), true);
      }
      if ((null != this.requireStat)) {
        _output.Write(33, ((raksha.ProtoItem)(this.requireStat)), true);
      }
      if ((false == string.IsNullOrEmpty(this.forcedZoneChange_id))) {
        _output.Write(34, this.forcedZoneChange_id);
      }
      if ((false == string.IsNullOrEmpty(this.activeBuff_id))) {
        _output.Write(35, this.activeBuff_id);
      }
      // With droneCount 3 the stream carries 36 → 3; with 2 nothing is written, and reading
      // restores 2 from the initializer.
      if ((2 != this.droneCount)) {
        _output.Write(36, this.droneCount);
      }
      if ((0F != this.duration)) {
        _output.Write(37, this.duration);
      }
      if ((true != this.permanent)) {
        _output.Write(38, this.permanent);
      }
      if ((0F != this.playerDriveDistance)) {
        _output.Write(39, this.playerDriveDistance);
      }
      if ((false != this.zoom)) {
        _output.Write(40, this.zoom);
      }
      if ((0U != ((uint)(this.handlingDirection)))) {
        _output.Write(41, ((uint)(this.handlingDirection)));
      }
      if ((0U != ((uint)(this.missionTag)))) {
        _output.Write(42, ((uint)(this.missionTag)));
      }
      if ((0F != this.weightingScalingFactor)) {
        _output.Write(44, this.weightingScalingFactor);
      }
      if ((false == string.IsNullOrEmpty(this.explosionSfx))) {
        _output.Write(45, this.explosionSfx);
      }
      if ((false == string.IsNullOrEmpty(this.SFXLoop))) {
        _output.Write(46, this.SFXLoop);
      }
      if ((null != this.spawnRestriction)) {
        _output.Write(49, ((raksha.ProtoItem)(this.spawnRestriction)), true);
      }
      if ((1F != this.distanceScoreMultiplier)) {
        _output.Write(50, this.distanceScoreMultiplier);
      }
      // StatType.None is compared here instead of the 0U test used for most other enums, which
      // matches DodgedStat's initializer.
      if ((StatType.None != this.DodgedStat)) {
        _output.Write(51, ((uint)(this.DodgedStat)));
      }
      // Exactly 0.5 is left out, which matches DodgeAwardDelay's initializer.
      if ((0.5F != this.DodgeAwardDelay)) {
        _output.Write(52, this.DodgeAwardDelay);
      }
      if ((null != this.weaponSystem)) {
        _output.Write(53, ((raksha.ProtoItem)(this.weaponSystem)), true);
      }
      if ((null != this.levelSystem)) {
        _output.Write(54, ((raksha.ProtoItem)(this.levelSystem)), true);
      }
      if ((0F != this.handlingDelay)) {
        _output.Write(55, this.handlingDelay);
      }
      if ((false != this.hasLaneRestriction)) {
        _output.Write(56, this.hasLaneRestriction);
      }
      if ((0F != this.laneRestriction)) {
        _output.Write(57, this.laneRestriction);
      }
      if ((false == string.IsNullOrEmpty(this.armorPrefab))) {
        _output.Write(58, this.armorPrefab);
      }
      if ((false == string.IsNullOrEmpty(this.shieldPrefab))) {
        _output.Write(59, this.shieldPrefab);
      }
      if ((false != this.tierFlagship)) {
        _output.Write(60, this.tierFlagship);
      }
      if ((null != this.liveries)) {
        _output.Write(61, ((raksha.ProtoItem[])(this.liveries)));
      }
      if ((false == string.IsNullOrEmpty(this.defaultSkin_id))) {
        _output.Write(62, this.defaultSkin_id);
      }
      if ((0U != ((uint)(this.defaultLivery)))) {
        _output.Write(63, ((uint)(this.defaultLivery)));
      }
      if ((false == string.IsNullOrEmpty(this.specular))) {
        _output.Write(64, this.specular);
      }
      // Compared against EventPrefabOverrideType.None, which matches this field's initializer.
      if ((EventPrefabOverrideType.None != this.eventPrefabOverride)) {
        _output.Write(65, ((uint)(this.eventPrefabOverride)));
      }
      if ((false == string.IsNullOrEmpty(this.Tag_id))) {
        _output.Write(66, this.Tag_id);
      }
      if ((false == string.IsNullOrEmpty(this.vfxOverlayPrefab))) {
        _output.Write(67, this.vfxOverlayPrefab);
      }
    }
  }
}
