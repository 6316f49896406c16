/*
 * Holds one obstacle's data as ten keyed fields of the binary form: an id, two prefab names, a
 * loot table id, numeric stats, a HealthType and a world size. ReadKey maps each key to its field
 * and skips unknown ones. Write always emits the id and every other field only when it differs
 * from its default, so an untouched field reads back as its initializer. The lootTable property
 * resolves lootTable_id through the GameConfig database and caches it.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// An obstacle on the road, the warning shown before it and the loot it drops.
    /// </summary>
    public class ObstacleTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue("")]
        public string foreshadowPrefab = string.Empty;
        [DefaultValue("")]
        public string lootTable_id = string.Empty;
        /// <summary>
        /// Cached loot table for lootTable_id; the lootTable getter decides when to look it up
        /// again.
        /// </summary>
        private LootTableTemplate _lootTable;
        [DefaultValue(0F)]
        public float lockOffset = 0F;
        /// <summary>How fast it comes down the road on top of the road's own speed.</summary>
        [DefaultValue(0F)]
        public float speed = 0F;
        /// <summary>The damage it does to the vehicle it hits.</summary>
        [DefaultValue(0)]
        public int damage = 0;
        [DefaultValue(0)]
        public int health = 0;
        /// <summary>
        /// Scaling is the default and is what a reader keeps when key 9 is absent.
        /// </summary>
        [DefaultValue(HealthType.Scaling)]
        public HealthType healthType = HealthType.Scaling;
        [DefaultValue(0F)]
        public float worldSize = 0F;

        public ObstacleTemplate()
        {
        }

        public ObstacleTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public LootTableTemplate lootTable
        {
            get
            {
                // The lookup runs only when _IsPropertyDirty, given the cached object and the
                // current id, reports them out of step; otherwise the cached table is returned as
                // is.
                if (_IsPropertyDirty(_lootTable, lootTable_id))
                {
                    _lootTable = this.GetDb<GameConfig>().GetLootTableDatabaseById(lootTable_id);
                }
                return _lootTable;
            }
            set
            {
                // Setting through the property keeps the id and the cache together: a null value
                // clears lootTable_id to empty and the cache to null.
                lootTable_id = (value == null ? string.Empty : value.id);
                _lootTable = value;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.prefab = _input.ReadString();
                    break;
                case 3:
                    this.foreshadowPrefab = _input.ReadString();
                    break;
                case 4:
                    this.lootTable_id = _input.ReadString();
                    break;
                case 5:
                    this.lockOffset = _input.ReadFloat();
                    break;
                case 6:
                    this.speed = _input.ReadFloat();
                    break;
                case 7:
                    this.damage = _input.ReadInt();
                    break;
                case 8:
                    this.health = _input.ReadInt();
                    break;
                case 9:
                    // The enum travels as an unsigned int and is cast back with no range check, so
                    // a number with no named HealthType is kept as is.
                    this.healthType = (HealthType)_input.ReadUint();
                    break;
                case 10:
                    this.worldSize = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The id has no default check and is written even when empty.
            _output.Write(1U, this.id);
            if (!string.IsNullOrEmpty(this.prefab))
            {
                _output.Write(2U, this.prefab);
            }
            if (!string.IsNullOrEmpty(this.foreshadowPrefab))
            {
                _output.Write(3U, this.foreshadowPrefab);
            }
            if (!string.IsNullOrEmpty(this.lootTable_id))
            {
                _output.Write(4U, this.lootTable_id);
            }
            if (this.lockOffset != 0F)
            {
                _output.Write(5U, this.lockOffset);
            }
            if (this.speed != 0F)
            {
                _output.Write(6U, this.speed);
            }
            if (this.damage != 0)
            {
                _output.Write(7U, this.damage);
            }
            if (this.health != 0)
            {
                _output.Write(8U, this.health);
            }
            // Only a non-Scaling type is written, cast to uint to match how key 9 is read.
            if (this.healthType != HealthType.Scaling)
            {
                _output.Write(9U, (uint)this.healthType);
            }
            if (this.worldSize != 0F)
            {
                _output.Write(10U, this.worldSize);
            }
        }
    }
}
