/*
 * Holds the conditions for one spawn rule as plain fields that are read and written by field
 * number. Mission, event, buff, tag and vehicle references are stored only as id strings. Typed
 * properties resolve those ids through GameConfig, obtained with GetDb, and cache the results.
 * ReadKey and Write use keys 1 to 19 in the same order. Write leaves out every field that still
 * holds its default, so a missing key on read leaves the field at its initializer value.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// Conditions under which something may spawn in a race; a condition left at its default is not checked.
    /// </summary>
    public class SpawnRestriction : RakshaItem
    {
        /// <summary>
        /// Written whenever it is not null, even when empty. The setter of activeMissions keeps
        /// this array and the cached array below in step.
        /// </summary>
        public string[] activeMissions_id = new string[0];
        /// <summary>
        /// Cache for activeMissions. It is filled only while null, so it is not refreshed by later
        /// writes to activeMissions_id alone; set the ids through the property instead.
        /// </summary>
        private MissionTemplate[] _activeMissions;
        /// <summary>
        /// Each DefaultValue below matches both the field's initializer and the value that Write
        /// skips. Changing one without the other two makes a round trip change the field.
        /// </summary>
        [DefaultValue("")]
        public string activeEvent_id = string.Empty;
        private EventTemplate _activeEvent;
        [DefaultValue(0)]
        public int playerLevel = 0;
        [DefaultValue(0F)]
        public float playerVehicleLevel = 0F;
        [DefaultValue(false)]
        public bool playerUpgradeUnlocked = false;
        [DefaultValue(UpgradeType.None)]
        public UpgradeType playerUpgradeType = UpgradeType.None;
        [DefaultValue(0)]
        public int playerUpgradeLevel = 0;
        [DefaultValue(false)]
        public bool playerVehicleUpgradeUnlocked = false;
        [DefaultValue(UpgradeType.None)]
        public UpgradeType playerVehicleUpgradeType = UpgradeType.None;
        [DefaultValue(0)]
        public int playerVehicleUpgradeLevel = 0;
        [DefaultValue(0)]
        public int dronesUnlocked = 0;
        [DefaultValue(0)]
        public int transformationsUnlocked = 0;
        [DefaultValue(StatType.None)]
        public StatType statType = StatType.None;
        [DefaultValue(0L)]
        public long statAmount = 0L;
        [DefaultValue("")]
        public string activePlayerBuff_id = string.Empty;
        private PlayerBuffTemplate _activePlayerBuff;
        [DefaultValue("")]
        public string activePlayerBuffTag_id = string.Empty;
        private Tag _activePlayerBuffTag;
        /// <summary>
        /// The id behind maxActiveVehicleTemplate. It is separate from the count in
        /// maxActiveVehicle below.
        /// </summary>
        [DefaultValue("")]
        public string maxActiveVehicleTemplate_id = string.Empty;
        private VehicleTemplate _maxActiveVehicleTemplate;
        [DefaultValue(0)]
        public int maxActiveVehicle = 0;
        [DefaultValue(false)]
        public bool anyEventMission = false;

        public SpawnRestriction()
        {
        }

        public SpawnRestriction(RakshaRoot root) : base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public MissionTemplate[] activeMissions
        {
            // Looks up the whole list once, on the first read after the cache is null. Unlike the
            // single-reference properties, it never asks _IsPropertyDirty.
            get
            {
                if (_activeMissions == null)
                {
                    _activeMissions = this.GetDb<GameConfig>().GetMissionDatabaseList(activeMissions_id);
                }
                return _activeMissions;
            }
            // Stores the ids taken from value together with value itself, so the next get returns
            // value without a database lookup.
            set
            {
                activeMissions_id = _GetListIds(value, _ => _.id);
                _activeMissions = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public EventTemplate activeEvent
        {
            get
            {
                // Reloads from GameConfig only when _IsPropertyDirty reports that the cached
                // object and the id no longer agree. Otherwise it returns the cached object.
                if (_IsPropertyDirty(_activeEvent, activeEvent_id))
                {
                    _activeEvent = this.GetDb<GameConfig>().GetEventDatabaseById(activeEvent_id);
                }
                return _activeEvent;
            }
            set
            {
                // A null value becomes an empty id, which Write then omits. A later read therefore
                // starts from an empty id.
                activeEvent_id = (value == null ? string.Empty : value.id);
                _activeEvent = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public PlayerBuffTemplate activePlayerBuff
        {
            get
            {
                // Same pattern as activeEvent, using GetPlayerBuffTemplateById.
                if (_IsPropertyDirty(_activePlayerBuff, activePlayerBuff_id))
                {
                    _activePlayerBuff = this.GetDb<GameConfig>().GetPlayerBuffTemplateById(activePlayerBuff_id);
                }
                return _activePlayerBuff;
            }
            set
            {
                // This type exposes its id as Id, where the other referenced types use id.
                activePlayerBuff_id = (value == null ? string.Empty : value.Id);
                _activePlayerBuff = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public Tag activePlayerBuffTag
        {
            get
            {
                // Resolves the buff tag id through GetTagById when _IsPropertyDirty says the cache
                // is stale.
                if (_IsPropertyDirty(_activePlayerBuffTag, activePlayerBuffTag_id))
                {
                    _activePlayerBuffTag = this.GetDb<GameConfig>().GetTagById(activePlayerBuffTag_id);
                }
                return _activePlayerBuffTag;
            }
            set
            {
                activePlayerBuffTag_id = (value == null ? string.Empty : value.id);
                _activePlayerBuffTag = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public VehicleTemplate maxActiveVehicleTemplate
        {
            get
            {
                // Resolves through GetVehicleDatabaseById when _IsPropertyDirty says the cache is
                // stale.
                if (_IsPropertyDirty(_maxActiveVehicleTemplate, maxActiveVehicleTemplate_id))
                {
                    _maxActiveVehicleTemplate = this.GetDb<GameConfig>().GetVehicleDatabaseById(maxActiveVehicleTemplate_id);
                }
                return _maxActiveVehicleTemplate;
            }
            set
            {
                maxActiveVehicleTemplate_id = (value == null ? string.Empty : value.id);
                _maxActiveVehicleTemplate = value;
            }
        }

        /// <summary>
        /// Called once per field number found in the input. A key that appears twice overwrites the
        /// earlier value. Field numbers must match those in Write.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // Only the ids are replaced here. _activeMissions is not cleared, so a list
                    // that was already cached stays as it was.
                    this.activeMissions_id = _input.ReadStrings();
                    break;
                case 2:
                    this.activeEvent_id = _input.ReadString();
                    break;
                case 3:
                    this.playerLevel = _input.ReadInt();
                    break;
                case 4:
                    this.playerVehicleLevel = _input.ReadFloat();
                    break;
                case 5:
                    this.playerUpgradeUnlocked = _input.ReadBool();
                    break;
                case 6:
                    // The raw uint is cast without a range check, so a number with no named
                    // UpgradeType member is kept as it is.
                    this.playerUpgradeType = (UpgradeType)_input.ReadUint();
                    break;
                case 7:
                    this.playerUpgradeLevel = _input.ReadInt();
                    break;
                case 8:
                    this.playerVehicleUpgradeUnlocked = _input.ReadBool();
                    break;
                case 9:
                    this.playerVehicleUpgradeType = (UpgradeType)_input.ReadUint();
                    break;
                case 10:
                    this.playerVehicleUpgradeLevel = _input.ReadInt();
                    break;
                case 11:
                    this.dronesUnlocked = _input.ReadInt();
                    break;
                case 12:
                    this.transformationsUnlocked = _input.ReadInt();
                    break;
                case 13:
                    this.statType = (StatType)_input.ReadUint();
                    break;
                case 14:
                    this.statAmount = _input.ReadLong();
                    break;
                case 15:
                    this.activePlayerBuff_id = _input.ReadString();
                    break;
                case 16:
                    this.activePlayerBuffTag_id = _input.ReadString();
                    break;
                case 17:
                    this.maxActiveVehicleTemplate_id = _input.ReadString();
                    break;
                case 18:
                    this.maxActiveVehicle = _input.ReadInt();
                    break;
                case 19:
                    this.anyEventMission = _input.ReadBool();
                    break;
                // Unknown keys are skipped, so data that carries extra fields still loads.
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Emits each field under its key only when it differs from its default. For example,
        /// playerLevel 0 writes nothing, while playerLevel 5 writes key 3 with 5.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (this.activeMissions_id != null)
            {
                _output.Write(1U, this.activeMissions_id);
            }
            if (!string.IsNullOrEmpty(this.activeEvent_id))
            {
                _output.Write(2U, this.activeEvent_id);
            }
            if (this.playerLevel != 0)
            {
                _output.Write(3U, this.playerLevel);
            }
            // Because -0F equals 0F, a negative zero is also treated as unset and is not written.
            if (this.playerVehicleLevel != 0F)
            {
                _output.Write(4U, this.playerVehicleLevel);
            }
            if (this.playerUpgradeUnlocked != false)
            {
                _output.Write(5U, this.playerUpgradeUnlocked);
            }
            if (this.playerUpgradeType != UpgradeType.None)
            {
                _output.Write(6U, (uint)this.playerUpgradeType);
            }
            if (this.playerUpgradeLevel != 0)
            {
                _output.Write(7U, this.playerUpgradeLevel);
            }
            if (this.playerVehicleUpgradeUnlocked != false)
            {
                _output.Write(8U, this.playerVehicleUpgradeUnlocked);
            }
            if (this.playerVehicleUpgradeType != UpgradeType.None)
            {
                _output.Write(9U, (uint)this.playerVehicleUpgradeType);
            }
            if (this.playerVehicleUpgradeLevel != 0)
            {
                _output.Write(10U, this.playerVehicleUpgradeLevel);
            }
            if (this.dronesUnlocked != 0)
            {
                _output.Write(11U, this.dronesUnlocked);
            }
            if (this.transformationsUnlocked != 0)
            {
                _output.Write(12U, this.transformationsUnlocked);
            }
            if (this.statType != StatType.None)
            {
                _output.Write(13U, (uint)this.statType);
            }
            if (this.statAmount != 0L)
            {
                _output.Write(14U, this.statAmount);
            }
            if (!string.IsNullOrEmpty(this.activePlayerBuff_id))
            {
                _output.Write(15U, this.activePlayerBuff_id);
            }
            if (!string.IsNullOrEmpty(this.activePlayerBuffTag_id))
            {
                _output.Write(16U, this.activePlayerBuffTag_id);
            }
            if (!string.IsNullOrEmpty(this.maxActiveVehicleTemplate_id))
            {
                _output.Write(17U, this.maxActiveVehicleTemplate_id);
            }
            if (this.maxActiveVehicle != 0)
            {
                _output.Write(18U, this.maxActiveVehicle);
            }
            if (this.anyEventMission != false)
            {
                _output.Write(19U, this.anyEventMission);
            }
        }
    }
}
