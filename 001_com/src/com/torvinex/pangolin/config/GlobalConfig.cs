/*
 * Holds game-wide settings as one serializable record. References to other records (three buffs, a
 * loot table, two tags and a chest) are stored as id strings and resolved on demand into cached
 * objects through the GameConfig database, while the upgrade set, leaderboard constants and bots
 * are held directly. ReadKey fills fields from numbered keys 1 to 11 and Write emits those same
 * keys, so the two must stay in step when a field is added. Setting a reference property updates
 * both its id and its cache, and assigning null clears the id so that Write leaves the key out.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// Settings of the whole game that are not part of any other record.
    /// </summary>
    public class GlobalConfig : RakshaItem
    {
        /// <summary>
        /// Held inline under key 1; a null value is left out by Write, so a reader that never sees
        /// key 1 keeps null.
        /// </summary>
        [DefaultValue(null)]
        public PlayerUpgrades PlayerUpgradeSet;
        [DefaultValue("")]
        public string InvulnerableBuff_id = string.Empty;
        /// <summary>
        /// Cache for the InvulnerableBuff property; only InvulnerableBuff_id is written out, so
        /// this object is rebuilt from the id after reading.
        /// </summary>
        private BuffTemplate _InvulnerableBuff;
        [DefaultValue("")]
        public string ContinueBuff_id = string.Empty;
        private BuffTemplate _ContinueBuff;
        [DefaultValue("")]
        public string EndLevelInvulnerableBuff_id = string.Empty;
        private BuffTemplate _EndLevelInvulnerableBuff;
        [DefaultValue(0)]
        public int MaxPremiumPerRace = 0;
        [DefaultValue("")]
        public string TransformationLootTable_id = string.Empty;
        private LootTableTemplate _TransformationLootTable;
        [DefaultValue(null)]
        public TopLeaderboardConstants TopLeaderboardConstants;
        /// <summary>
        /// Starts as an empty array rather than null, so the null check in Write lets key 8 through
        /// even when there are no bots.
        /// </summary>
        public BotTemplate[] DefaultBots = new BotTemplate[0];
        [DefaultValue("")]
        public string TimedBoostBuffTag_id = string.Empty;
        private Tag _TimedBoostBuffTag;
        [DefaultValue("")]
        public string RaceLimitedXpBuffTag_id = string.Empty;
        private Tag _RaceLimitedXpBuffTag;
        [DefaultValue("")]
        public string ServerAwardedChestConfig_id = string.Empty;
        private ChestTemplate _ServerAwardedChestConfig;

        public GlobalConfig()
        {
        }

        public GlobalConfig(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// JsonIgnore keeps the resolved object out of JSON, so only the id field carries the
        /// reference there.
        /// </summary>
        [JsonFx.Json.JsonIgnore]
        public BuffTemplate InvulnerableBuff
        {
            get
            {
                // The lookup runs only when _IsPropertyDirty, given the cache and the current id,
                // calls for it, so repeated reads can reuse the cached object.
                if (_IsPropertyDirty(_InvulnerableBuff, InvulnerableBuff_id))
                {
                    _InvulnerableBuff = this.GetDb<GameConfig>().GetBuffDatabaseById(InvulnerableBuff_id);
                }
                return _InvulnerableBuff;
            }
            set
            {
                // A null value becomes the empty string, which Write treats as absent and does not
                // emit under key 2.
                InvulnerableBuff_id = (value == null ? string.Empty : value.id);
                // The cache is set together with the id, so the next get has a matching pair and
                // need not look the buff up again.
                _InvulnerableBuff = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public BuffTemplate ContinueBuff
        {
            get
            {
                if (_IsPropertyDirty(_ContinueBuff, ContinueBuff_id))
                {
                    _ContinueBuff = this.GetDb<GameConfig>().GetBuffDatabaseById(ContinueBuff_id);
                }
                return _ContinueBuff;
            }
            set
            {
                ContinueBuff_id = (value == null ? string.Empty : value.id);
                _ContinueBuff = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public BuffTemplate EndLevelInvulnerableBuff
        {
            get
            {
                if (_IsPropertyDirty(_EndLevelInvulnerableBuff, EndLevelInvulnerableBuff_id))
                {
                    _EndLevelInvulnerableBuff = this.GetDb<GameConfig>().GetBuffDatabaseById(EndLevelInvulnerableBuff_id);
                }
                return _EndLevelInvulnerableBuff;
            }
            set
            {
                EndLevelInvulnerableBuff_id = (value == null ? string.Empty : value.id);
                _EndLevelInvulnerableBuff = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public LootTableTemplate TransformationLootTable
        {
            get
            {
                if (_IsPropertyDirty(_TransformationLootTable, TransformationLootTable_id))
                {
                    // Same lazy pattern as the buffs, but resolved through the loot table lookup
                    // instead of the buff lookup.
                    _TransformationLootTable = this.GetDb<GameConfig>().GetLootTableDatabaseById(TransformationLootTable_id);
                }
                return _TransformationLootTable;
            }
            set
            {
                TransformationLootTable_id = (value == null ? string.Empty : value.id);
                _TransformationLootTable = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public Tag TimedBoostBuffTag
        {
            get
            {
                if (_IsPropertyDirty(_TimedBoostBuffTag, TimedBoostBuffTag_id))
                {
                    // Tags go through GetTagById; a tag id of empty string is what the setter
                    // stores for null.
                    _TimedBoostBuffTag = this.GetDb<GameConfig>().GetTagById(TimedBoostBuffTag_id);
                }
                return _TimedBoostBuffTag;
            }
            set
            {
                TimedBoostBuffTag_id = (value == null ? string.Empty : value.id);
                _TimedBoostBuffTag = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public Tag RaceLimitedXpBuffTag
        {
            get
            {
                if (_IsPropertyDirty(_RaceLimitedXpBuffTag, RaceLimitedXpBuffTag_id))
                {
                    _RaceLimitedXpBuffTag = this.GetDb<GameConfig>().GetTagById(RaceLimitedXpBuffTag_id);
                }
                return _RaceLimitedXpBuffTag;
            }
            set
            {
                RaceLimitedXpBuffTag_id = (value == null ? string.Empty : value.id);
                _RaceLimitedXpBuffTag = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public ChestTemplate ServerAwardedChestConfig
        {
            get
            {
                if (_IsPropertyDirty(_ServerAwardedChestConfig, ServerAwardedChestConfig_id))
                {
                    // The chest is resolved through the chest lookup, following the same
                    // cache-and-id pattern as the properties above.
                    _ServerAwardedChestConfig = this.GetDb<GameConfig>().GetChestDatabaseById(ServerAwardedChestConfig_id);
                }
                return _ServerAwardedChestConfig;
            }
            set
            {
                ServerAwardedChestConfig_id = (value == null ? string.Empty : value.id);
                _ServerAwardedChestConfig = value;
            }
        }

        /// <summary>
        /// Each key fills one field; reference keys set only the id, leaving the matching cache to
        /// the property getter.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // Nested records are read as whole objects of the stated type, replacing any
                    // previous value.
                    this.PlayerUpgradeSet = (PlayerUpgrades)_input.ReadObject(typeof(PlayerUpgrades));
                    break;
                case 2:
                    this.InvulnerableBuff_id = _input.ReadString();
                    break;
                case 3:
                    this.ContinueBuff_id = _input.ReadString();
                    break;
                case 4:
                    this.EndLevelInvulnerableBuff_id = _input.ReadString();
                    break;
                case 5:
                    this.MaxPremiumPerRace = _input.ReadInt();
                    break;
                case 6:
                    this.TransformationLootTable_id = _input.ReadString();
                    break;
                case 7:
                    this.TopLeaderboardConstants = (TopLeaderboardConstants)_input.ReadObject(typeof(TopLeaderboardConstants));
                    break;
                case 8:
                    // ReadObjects replaces the whole array, so bots read earlier are not merged
                    // with these.
                    this.DefaultBots = (BotTemplate[])_input.ReadObjects(typeof(BotTemplate));
                    break;
                case 9:
                    this.TimedBoostBuffTag_id = _input.ReadString();
                    break;
                case 10:
                    this.RaceLimitedXpBuffTag_id = _input.ReadString();
                    break;
                case 11:
                    this.ServerAwardedChestConfig_id = _input.ReadString();
                    break;
                default:
                    // Unknown keys are skipped, so data carrying keys beyond 11 still reads
                    // without error.
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Mirrors ReadKey: each field goes under the same key number it is read from, and default
        /// values (null, empty string, zero) are omitted.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (this.PlayerUpgradeSet != null)
            {
                _output.Write(1U, this.PlayerUpgradeSet, true);
            }
            if (!string.IsNullOrEmpty(this.InvulnerableBuff_id))
            {
                _output.Write(2U, this.InvulnerableBuff_id);
            }
            if (!string.IsNullOrEmpty(this.ContinueBuff_id))
            {
                _output.Write(3U, this.ContinueBuff_id);
            }
            if (!string.IsNullOrEmpty(this.EndLevelInvulnerableBuff_id))
            {
                _output.Write(4U, this.EndLevelInvulnerableBuff_id);
            }
            if (this.MaxPremiumPerRace != 0)
            {
                _output.Write(5U, this.MaxPremiumPerRace);
            }
            if (!string.IsNullOrEmpty(this.TransformationLootTable_id))
            {
                _output.Write(6U, this.TransformationLootTable_id);
            }
            if (this.TopLeaderboardConstants != null)
            {
                _output.Write(7U, this.TopLeaderboardConstants, true);
            }
            // Only null is tested here, not length, so the empty default array still reaches the
            // output call.
            if (this.DefaultBots != null)
            {
                _output.Write(8U, this.DefaultBots);
            }
            if (!string.IsNullOrEmpty(this.TimedBoostBuffTag_id))
            {
                _output.Write(9U, this.TimedBoostBuffTag_id);
            }
            if (!string.IsNullOrEmpty(this.RaceLimitedXpBuffTag_id))
            {
                _output.Write(10U, this.RaceLimitedXpBuffTag_id);
            }
            if (!string.IsNullOrEmpty(this.ServerAwardedChestConfig_id))
            {
                _output.Write(11U, this.ServerAwardedChestConfig_id);
            }
        }
    }
}
