/*
 * Holds the whole game config as 37 databases of records plus five single settings records, read
 * from a keyed binary stream and written back to one. ReadKey maps each key from 1 to 42 onto one
 * field and Write emits that same key for it, so the two lists must stay in step. Lookups scan a
 * database for the first record whose id equals the one asked for; list lookups do this for each
 * id in turn. Databases start as empty arrays and settings records as null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// The root of the game config: every database of records and the single settings records,
    /// with the lookups that records use to resolve the ids they link by.
    /// </summary>
    public class GameConfig : RakshaRoot
    {
        /// <summary>
        /// Each database starts as an empty array rather than null, so a config that never read its
        /// key still answers lookups with null and passes the null checks in Write; reading the key
        /// replaces the array as a whole.
        /// </summary>
        public VehicleTemplate[] PlayerVehicleDatabase = new VehicleTemplate[0];
        public VehicleTemplate[] NpcVehicleDatabase = new VehicleTemplate[0];
        public VehicleTemplate[] RivalVehicleDatabase = new VehicleTemplate[0];
        public VehicleTemplate[] BossVehicleDatabase = new VehicleTemplate[0];
        public VehicleTemplate[] TransformationVehicleDatabase = new VehicleTemplate[0];
        /// <summary>
        /// The six vehicle databases share VehicleTemplate; only the field, and so the key 1 to 6
        /// it is read under, tells them apart.
        /// </summary>
        public VehicleTemplate[] LeagueBossVehicleDatabase = new VehicleTemplate[0];
        public DroneTemplate[] DroneDatabase = new DroneTemplate[0];
        public PickupTemplate[] PickupDatabase = new PickupTemplate[0];
        public LootTableTemplate[] LootTableDatabase = new LootTableTemplate[0];
        public BuffTemplate[] BuffDatabase = new BuffTemplate[0];
        /// <summary>
        /// Looked up by its Id property, where every other lookup uses id.
        /// </summary>
        public PlayerBuffTemplate[] PlayerBuffTemplates = new PlayerBuffTemplate[0];
        public WeaponTemplate[] WeaponDatabase = new WeaponTemplate[0];
        public WeaponProgressionTemplate[] WeaponProgressionDatabase = new WeaponProgressionTemplate[0];
        public ProjectileTemplate[] ProjectileDatabase = new ProjectileTemplate[0];
        public ObstacleTemplate[] ObstacleDatabase = new ObstacleTemplate[0];
        public ObstacleSequenceTemplate[] ObstacleSequenceDatabase = new ObstacleSequenceTemplate[0];
        public MoveSequenceTemplate[] MoveSequenceDatabase = new MoveSequenceTemplate[0];
        public DestructionTemplate[] DestructionDatabase = new DestructionTemplate[0];
        public ZoneTemplate[] ZoneDatabase = new ZoneTemplate[0];
        public ZoneFaunaTemplate[] ZoneFaunaDatabase = new ZoneFaunaTemplate[0];
        public RoadChunkTemplate[] RoadChunkDatabase = new RoadChunkTemplate[0];
        /// <summary>
        /// Holds RoadChunkTemplate records like RoadChunkDatabase but is read under its own key and
        /// has only a list lookup.
        /// </summary>
        public RoadChunkTemplate[] RoadOverlayDatabase = new RoadChunkTemplate[0];
        public LeagueRoomTemplate[] LeagueRoomDatabase = new LeagueRoomTemplate[0];
        public ChestTemplate[] ChestDatabase = new ChestTemplate[0];
        /// <summary>
        /// Read through Reward.ReadAndCreate rather than by type alone; no lookup is defined for
        /// it.
        /// </summary>
        public Reward[] ChestTemplateItems = new Reward[0];
        /// <summary>
        /// Missions and requirements are found only through their list lookups.
        /// </summary>
        public MissionTemplate[] MissionDatabase = new MissionTemplate[0];
        public EventTemplate[] EventDatabase = new EventTemplate[0];
        public VideoEventTemplate[] VideoEventDatabase = new VideoEventTemplate[0];
        public FeatureFlag[] FeatureFlagDatabase = new FeatureFlag[0];
        public Requirement[] RequirementDatabase = new Requirement[0];
        public TutorialPhaseTemplate[] TutorialPhases = new TutorialPhaseTemplate[0];
        public Tag[] Tags = new Tag[0];
        public SkinConfig[] SkinConfigs = new SkinConfig[0];
        /// <summary>
        /// RaceBoostTemplates, PlayerLevels, ShopItemDatabase and OnboardingFlows have no lookup
        /// here; they are only read and written.
        /// </summary>
        public RaceBoostTemplate[] RaceBoostTemplates = new RaceBoostTemplate[0];
        public PlayerLevelTemplate[] PlayerLevels = new PlayerLevelTemplate[0];
        public ShopItemTemplate[] ShopItemDatabase = new ShopItemTemplate[0];
        public OnboardingFlowTemplate[] OnboardingFlows = new OnboardingFlowTemplate[0];
        /// <summary>
        /// The settings records start null, unlike the databases, and stay null until their key is
        /// read; while null, Write leaves them out.
        /// </summary>
        [DefaultValue(null)]
        public GlobalConfig GlobalConfig;
        [DefaultValue(null)]
        public BalanceConstants BalanceConstants;
        [DefaultValue(null)]
        public NameConfig NameConfig;
        [DefaultValue(null)]
        public NetworkConfig NetworkConfig;
        [DefaultValue(null)]
        public AllianceConfig AllianceConfig;

        /// <summary>
        /// Makes an empty config: empty databases and no settings records until ReadKey fills them.
        /// </summary>
        public GameConfig()
        {
        }

        /// <summary>
        /// Field initializers run before the base constructor, so the databases are already empty
        /// arrays while RakshaRoot's constructor runs with the root.
        /// </summary>
        public GameConfig(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Each single lookup is a linear scan of its database through ById; with duplicate ids the
        /// first record wins, and an empty or unknown id gives null.
        /// </summary>
        public BuffTemplate GetBuffDatabaseById(string id)
        {
            return ById(BuffDatabase, id, x => x.id);
        }

        public ChestTemplate GetChestDatabaseById(string id)
        {
            return ById(ChestDatabase, id, x => x.id);
        }

        public DestructionTemplate GetDestructionDatabaseById(string id)
        {
            return ById(DestructionDatabase, id, x => x.id);
        }

        public DroneTemplate GetDroneDatabaseById(string id)
        {
            return ById(DroneDatabase, id, x => x.id);
        }

        public EventTemplate GetEventDatabaseById(string id)
        {
            return ById(EventDatabase, id, x => x.id);
        }

        public FeatureFlag GetFeatureFlagDatabaseById(string id)
        {
            return ById(FeatureFlagDatabase, id, x => x.id);
        }

        /// <summary>
        /// Searches only LeagueBossVehicleDatabase; GetVehicleDatabaseById covers all six vehicle
        /// databases.
        /// </summary>
        public VehicleTemplate GetLeagueBossVehicleDatabaseById(string id)
        {
            return ById(LeagueBossVehicleDatabase, id, x => x.id);
        }

        public LeagueRoomTemplate GetLeagueRoomDatabaseById(string id)
        {
            return ById(LeagueRoomDatabase, id, x => x.id);
        }

        public LootTableTemplate GetLootTableDatabaseById(string id)
        {
            return ById(LootTableDatabase, id, x => x.id);
        }

        public MoveSequenceTemplate GetMoveSequenceDatabaseById(string id)
        {
            return ById(MoveSequenceDatabase, id, x => x.id);
        }

        public ObstacleSequenceTemplate GetObstacleSequenceDatabaseById(string id)
        {
            return ById(ObstacleSequenceDatabase, id, x => x.id);
        }

        public PickupTemplate GetPickupDatabaseById(string id)
        {
            return ById(PickupDatabase, id, x => x.id);
        }

        public PlayerBuffTemplate GetPlayerBuffTemplateById(string id)
        {
            return ById(PlayerBuffTemplates, id, x => x.Id);
        }

        public VehicleTemplate GetPlayerVehicleDatabaseById(string id)
        {
            return ById(PlayerVehicleDatabase, id, x => x.id);
        }

        public ProjectileTemplate GetProjectileDatabaseById(string id)
        {
            return ById(ProjectileDatabase, id, x => x.id);
        }

        public RoadChunkTemplate GetRoadChunkDatabaseById(string id)
        {
            return ById(RoadChunkDatabase, id, x => x.id);
        }

        public SkinConfig GetSkinConfigById(string id)
        {
            return ById(SkinConfigs, id, x => x.id);
        }

        public Tag GetTagById(string id)
        {
            return ById(Tags, id, x => x.id);
        }

        public VehicleTemplate GetTransformationVehicleDatabaseById(string id)
        {
            return ById(TransformationVehicleDatabase, id, x => x.id);
        }

        public VideoEventTemplate GetVideoEventDatabaseById(string id)
        {
            return ById(VideoEventDatabase, id, x => x.id);
        }

        public WeaponTemplate GetWeaponDatabaseById(string id)
        {
            return ById(WeaponDatabase, id, x => x.id);
        }

        public WeaponProgressionTemplate GetWeaponProgressionDatabaseById(string id)
        {
            return ById(WeaponProgressionDatabase, id, x => x.id);
        }

        public ZoneTemplate GetZoneDatabaseById(string id)
        {
            return ById(ZoneDatabase, id, x => x.id);
        }

        public ZoneFaunaTemplate GetZoneFaunaDatabaseById(string id)
        {
            return ById(ZoneFaunaDatabase, id, x => x.id);
        }

        /// <summary>A vehicle of any of the vehicle databases.</summary>
        public VehicleTemplate GetVehicleDatabaseById(string id)
        {
            // Searches the databases in order player, npc, rival, boss, transformation, league
            // boss and stops at the first hit: an id in both the npc and boss databases returns
            // the npc record, and an unknown id scans all six.
            return ById(PlayerVehicleDatabase, id, x => x.id) ?? ById(NpcVehicleDatabase, id, x => x.id)
                ?? ById(RivalVehicleDatabase, id, x => x.id) ?? ById(BossVehicleDatabase, id, x => x.id)
                ?? ById(TransformationVehicleDatabase, id, x => x.id) ?? ById(LeagueBossVehicleDatabase, id, x => x.id);
        }

        /// <summary>
        /// List lookups keep the order of the ids asked for, not the database's, and drop ids that
        /// match nothing.
        /// </summary>
        public VehicleTemplate[] GetBossVehicleDatabaseList(string[] ids)
        {
            return ListByIds(BossVehicleDatabase, ids, x => x.id);
        }

        public BuffTemplate[] GetBuffDatabaseList(string[] ids)
        {
            return ListByIds(BuffDatabase, ids, x => x.id);
        }

        public MissionTemplate[] GetMissionDatabaseList(string[] ids)
        {
            return ListByIds(MissionDatabase, ids, x => x.id);
        }

        public VehicleTemplate[] GetNpcVehicleDatabaseList(string[] ids)
        {
            return ListByIds(NpcVehicleDatabase, ids, x => x.id);
        }

        public ObstacleTemplate[] GetObstacleDatabaseList(string[] ids)
        {
            return ListByIds(ObstacleDatabase, ids, x => x.id);
        }

        public ObstacleSequenceTemplate[] GetObstacleSequenceDatabaseList(string[] ids)
        {
            return ListByIds(ObstacleSequenceDatabase, ids, x => x.id);
        }

        public Requirement[] GetRequirementDatabaseList(string[] ids)
        {
            return ListByIds(RequirementDatabase, ids, x => x.id);
        }

        public VehicleTemplate[] GetRivalVehicleDatabaseList(string[] ids)
        {
            return ListByIds(RivalVehicleDatabase, ids, x => x.id);
        }

        public RoadChunkTemplate[] GetRoadChunkDatabaseList(string[] ids)
        {
            return ListByIds(RoadChunkDatabase, ids, x => x.id);
        }

        public RoadChunkTemplate[] GetRoadOverlayDatabaseList(string[] ids)
        {
            return ListByIds(RoadOverlayDatabase, ids, x => x.id);
        }

        public TutorialPhaseTemplate[] GetTutorialPhasesList(string[] ids)
        {
            return ListByIds(TutorialPhases, ids, x => x.id);
        }

        public ZoneTemplate[] GetZoneDatabaseList(string[] ids)
        {
            return ListByIds(ZoneDatabase, ids, x => x.id);
        }

        /// <summary>The record with the id, or null for an empty or unknown id.</summary>
        private static T ById<T>(T[] items, string id, Func<T, string> idOf) where T : class
        {
            // Returns before scanning when the id is null or empty, so a record whose id is empty
            // is never found; a null database also gives null.
            if (string.IsNullOrEmpty(id) || items == null) return null;
            // Null entries are skipped; == on strings compares ordinally, so ids must match case
            // for case.
            return items.FirstOrDefault(item => item != null && idOf(item) == id);
        }

        /// <summary>The records with the ids, in the order of the ids; unknown ids are left out.</summary>
        private static T[] ListByIds<T>(T[] items, string[] ids, Func<T, string> idOf) where T : class
        {
            // A null list of ids gives an empty array, never null, so callers can loop over the
            // result without a check.
            if (ids == null) return new T[0];
            // Each id is a separate scan, so the cost is ids times records; repeated ids repeat
            // the record, e.g. ids a, x, a with x unknown give the a record twice.
            return ids.Select(id => ById(items, id, idOf)).Where(item => item != null).ToArray();
        }

        /// <summary>
        /// Handles one key of the stream; assigning replaces the field, so a key that appears twice
        /// keeps its last value.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // Keys 1 to 37 read record arrays with ReadObjects given the element type, and
                    // the result is cast to the field's array type.
                    this.PlayerVehicleDatabase = (VehicleTemplate[])_input.ReadObjects(typeof(VehicleTemplate));
                    break;
                case 2:
                    this.NpcVehicleDatabase = (VehicleTemplate[])_input.ReadObjects(typeof(VehicleTemplate));
                    break;
                case 3:
                    this.RivalVehicleDatabase = (VehicleTemplate[])_input.ReadObjects(typeof(VehicleTemplate));
                    break;
                case 4:
                    this.BossVehicleDatabase = (VehicleTemplate[])_input.ReadObjects(typeof(VehicleTemplate));
                    break;
                case 5:
                    this.TransformationVehicleDatabase = (VehicleTemplate[])_input.ReadObjects(typeof(VehicleTemplate));
                    break;
                case 6:
                    this.LeagueBossVehicleDatabase = (VehicleTemplate[])_input.ReadObjects(typeof(VehicleTemplate));
                    break;
                case 7:
                    this.DroneDatabase = (DroneTemplate[])_input.ReadObjects(typeof(DroneTemplate));
                    break;
                case 8:
                    this.PickupDatabase = (PickupTemplate[])_input.ReadObjects(typeof(PickupTemplate));
                    break;
                case 9:
                    this.LootTableDatabase = (LootTableTemplate[])_input.ReadObjects(typeof(LootTableTemplate));
                    break;
                case 10:
                    this.BuffDatabase = (BuffTemplate[])_input.ReadObjects(typeof(BuffTemplate));
                    break;
                case 11:
                    this.PlayerBuffTemplates = (PlayerBuffTemplate[])_input.ReadObjects(typeof(PlayerBuffTemplate));
                    break;
                case 12:
                    this.WeaponDatabase = (WeaponTemplate[])_input.ReadObjects(typeof(WeaponTemplate));
                    break;
                case 13:
                    this.WeaponProgressionDatabase = (WeaponProgressionTemplate[])_input.ReadObjects(typeof(WeaponProgressionTemplate));
                    break;
                case 14:
                    this.ProjectileDatabase = (ProjectileTemplate[])_input.ReadObjects(typeof(ProjectileTemplate));
                    break;
                case 15:
                    this.ObstacleDatabase = (ObstacleTemplate[])_input.ReadObjects(typeof(ObstacleTemplate));
                    break;
                case 16:
                    this.ObstacleSequenceDatabase = (ObstacleSequenceTemplate[])_input.ReadObjects(typeof(ObstacleSequenceTemplate));
                    break;
                case 17:
                    this.MoveSequenceDatabase = (MoveSequenceTemplate[])_input.ReadObjects(typeof(MoveSequenceTemplate));
                    break;
                case 18:
                    this.DestructionDatabase = (DestructionTemplate[])_input.ReadObjects(typeof(DestructionTemplate));
                    break;
                case 19:
                    this.ZoneDatabase = (ZoneTemplate[])_input.ReadObjects(typeof(ZoneTemplate));
                    break;
                case 20:
                    this.ZoneFaunaDatabase = (ZoneFaunaTemplate[])_input.ReadObjects(typeof(ZoneFaunaTemplate));
                    break;
                case 21:
                    this.RoadChunkDatabase = (RoadChunkTemplate[])_input.ReadObjects(typeof(RoadChunkTemplate));
                    break;
                case 22:
                    // Key 22 reads the same record type as key 21 but fills the overlay database.
                    this.RoadOverlayDatabase = (RoadChunkTemplate[])_input.ReadObjects(typeof(RoadChunkTemplate));
                    break;
                case 23:
                    this.LeagueRoomDatabase = (LeagueRoomTemplate[])_input.ReadObjects(typeof(LeagueRoomTemplate));
                    break;
                case 24:
                    this.ChestDatabase = (ChestTemplate[])_input.ReadObjects(typeof(ChestTemplate));
                    break;
                case 25:
                    // Reward records pass their own ReadAndCreate to ReadObjects instead of being
                    // read by type alone.
                    this.ChestTemplateItems = (Reward[])_input.ReadObjects(typeof(Reward), Reward.ReadAndCreate);
                    break;
                case 26:
                    this.MissionDatabase = (MissionTemplate[])_input.ReadObjects(typeof(MissionTemplate));
                    break;
                case 27:
                    this.EventDatabase = (EventTemplate[])_input.ReadObjects(typeof(EventTemplate));
                    break;
                case 28:
                    this.VideoEventDatabase = (VideoEventTemplate[])_input.ReadObjects(typeof(VideoEventTemplate));
                    break;
                case 29:
                    this.FeatureFlagDatabase = (FeatureFlag[])_input.ReadObjects(typeof(FeatureFlag));
                    break;
                case 30:
                    // Requirements are likewise built by Requirement.ReadAndCreate, so
                    // GetRequirementDatabaseList returns whatever records that made.
                    this.RequirementDatabase = (Requirement[])_input.ReadObjects(typeof(Requirement), Requirement.ReadAndCreate);
                    break;
                case 31:
                    this.TutorialPhases = (TutorialPhaseTemplate[])_input.ReadObjects(typeof(TutorialPhaseTemplate));
                    break;
                case 32:
                    this.Tags = (Tag[])_input.ReadObjects(typeof(Tag));
                    break;
                case 33:
                    this.SkinConfigs = (SkinConfig[])_input.ReadObjects(typeof(SkinConfig));
                    break;
                case 34:
                    this.RaceBoostTemplates = (RaceBoostTemplate[])_input.ReadObjects(typeof(RaceBoostTemplate));
                    break;
                case 35:
                    this.PlayerLevels = (PlayerLevelTemplate[])_input.ReadObjects(typeof(PlayerLevelTemplate));
                    break;
                case 36:
                    this.ShopItemDatabase = (ShopItemTemplate[])_input.ReadObjects(typeof(ShopItemTemplate));
                    break;
                case 37:
                    this.OnboardingFlows = (OnboardingFlowTemplate[])_input.ReadObjects(typeof(OnboardingFlowTemplate));
                    break;
                case 38:
                    // Keys 38 to 42 each read one object with ReadObject, not an array.
                    this.GlobalConfig = (GlobalConfig)_input.ReadObject(typeof(GlobalConfig));
                    break;
                case 39:
                    this.BalanceConstants = (BalanceConstants)_input.ReadObject(typeof(BalanceConstants));
                    break;
                case 40:
                    this.NameConfig = (NameConfig)_input.ReadObject(typeof(NameConfig));
                    break;
                case 41:
                    this.NetworkConfig = (NetworkConfig)_input.ReadObject(typeof(NetworkConfig));
                    break;
                case 42:
                    this.AllianceConfig = (AllianceConfig)_input.ReadObject(typeof(AllianceConfig));
                    break;
                default:
                    // Unknown keys are skipped, so a stream carrying keys not listed here still
                    // reads every field it does list.
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Writes keys 1 to 42 in ascending order, each only while its field is not null; an empty
        /// database is not null and so is still written.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (this.PlayerVehicleDatabase != null)
            {
                // The key is an unsigned literal with the same number that ReadKey matches for
                // this field.
                _output.Write(1U, this.PlayerVehicleDatabase);
            }
            if (this.NpcVehicleDatabase != null)
            {
                _output.Write(2U, this.NpcVehicleDatabase);
            }
            if (this.RivalVehicleDatabase != null)
            {
                _output.Write(3U, this.RivalVehicleDatabase);
            }
            if (this.BossVehicleDatabase != null)
            {
                _output.Write(4U, this.BossVehicleDatabase);
            }
            if (this.TransformationVehicleDatabase != null)
            {
                _output.Write(5U, this.TransformationVehicleDatabase);
            }
            if (this.LeagueBossVehicleDatabase != null)
            {
                _output.Write(6U, this.LeagueBossVehicleDatabase);
            }
            if (this.DroneDatabase != null)
            {
                _output.Write(7U, this.DroneDatabase);
            }
            if (this.PickupDatabase != null)
            {
                _output.Write(8U, this.PickupDatabase);
            }
            if (this.LootTableDatabase != null)
            {
                _output.Write(9U, this.LootTableDatabase);
            }
            if (this.BuffDatabase != null)
            {
                _output.Write(10U, this.BuffDatabase);
            }
            if (this.PlayerBuffTemplates != null)
            {
                _output.Write(11U, this.PlayerBuffTemplates);
            }
            if (this.WeaponDatabase != null)
            {
                _output.Write(12U, this.WeaponDatabase);
            }
            if (this.WeaponProgressionDatabase != null)
            {
                _output.Write(13U, this.WeaponProgressionDatabase);
            }
            if (this.ProjectileDatabase != null)
            {
                _output.Write(14U, this.ProjectileDatabase);
            }
            if (this.ObstacleDatabase != null)
            {
                _output.Write(15U, this.ObstacleDatabase);
            }
            if (this.ObstacleSequenceDatabase != null)
            {
                _output.Write(16U, this.ObstacleSequenceDatabase);
            }
            if (this.MoveSequenceDatabase != null)
            {
                _output.Write(17U, this.MoveSequenceDatabase);
            }
            if (this.DestructionDatabase != null)
            {
                _output.Write(18U, this.DestructionDatabase);
            }
            if (this.ZoneDatabase != null)
            {
                _output.Write(19U, this.ZoneDatabase);
            }
            if (this.ZoneFaunaDatabase != null)
            {
                _output.Write(20U, this.ZoneFaunaDatabase);
            }
            if (this.RoadChunkDatabase != null)
            {
                _output.Write(21U, this.RoadChunkDatabase);
            }
            // Chunks and overlays go out under separate keys though they share a type, so ReadKey
            // can put each back in its own field.
            if (this.RoadOverlayDatabase != null)
            {
                _output.Write(22U, this.RoadOverlayDatabase);
            }
            if (this.LeagueRoomDatabase != null)
            {
                _output.Write(23U, this.LeagueRoomDatabase);
            }
            if (this.ChestDatabase != null)
            {
                _output.Write(24U, this.ChestDatabase);
            }
            if (this.ChestTemplateItems != null)
            {
                _output.Write(25U, this.ChestTemplateItems);
            }
            if (this.MissionDatabase != null)
            {
                _output.Write(26U, this.MissionDatabase);
            }
            if (this.EventDatabase != null)
            {
                _output.Write(27U, this.EventDatabase);
            }
            if (this.VideoEventDatabase != null)
            {
                _output.Write(28U, this.VideoEventDatabase);
            }
            if (this.FeatureFlagDatabase != null)
            {
                _output.Write(29U, this.FeatureFlagDatabase);
            }
            if (this.RequirementDatabase != null)
            {
                _output.Write(30U, this.RequirementDatabase);
            }
            if (this.TutorialPhases != null)
            {
                _output.Write(31U, this.TutorialPhases);
            }
            if (this.Tags != null)
            {
                _output.Write(32U, this.Tags);
            }
            if (this.SkinConfigs != null)
            {
                _output.Write(33U, this.SkinConfigs);
            }
            if (this.RaceBoostTemplates != null)
            {
                _output.Write(34U, this.RaceBoostTemplates);
            }
            if (this.PlayerLevels != null)
            {
                _output.Write(35U, this.PlayerLevels);
            }
            if (this.ShopItemDatabase != null)
            {
                _output.Write(36U, this.ShopItemDatabase);
            }
            if (this.OnboardingFlows != null)
            {
                _output.Write(37U, this.OnboardingFlows);
            }
            // The settings records follow the databases, in the order of their keys 38 to 42.
            if (this.GlobalConfig != null)
            {
                // The settings records pass true as a third argument, which the database writes
                // leave out.
                _output.Write(38U, this.GlobalConfig, true);
            }
            if (this.BalanceConstants != null)
            {
                _output.Write(39U, this.BalanceConstants, true);
            }
            if (this.NameConfig != null)
            {
                _output.Write(40U, this.NameConfig, true);
            }
            if (this.NetworkConfig != null)
            {
                _output.Write(41U, this.NetworkConfig, true);
            }
            if (this.AllianceConfig != null)
            {
                // The last key: a new field needs a new key here and a matching case in ReadKey,
                // else it is written but never read back, or read but never written.
                _output.Write(42U, this.AllianceConfig, true);
            }
        }
    }
}
