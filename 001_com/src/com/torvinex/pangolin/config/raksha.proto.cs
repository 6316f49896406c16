/*
 * Defines configuration records that RakshaItem reads from and writes to a numbered-key stream
 * through ProtoInput and ProtoOutput. Each class maps keys to fields in ReadKey and passes keys it
 * does not recognise to Skip. Its Write emits each field under the same key and leaves out values
 * that equal the field's initializer. Nothing is lost by this, because a freshly constructed
 * reader already holds those initializers. References to other records are stored as id strings,
 * and companion properties resolve them through GetDb lookups on GameConfig or LangConfig and
 * cache the result in a private field, while their setters keep id and cache in step. Those
 * resolved properties carry JsonIgnore, so JSON output holds only the id strings.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.pangolin.config {
    /// <summary>
    /// One video event entry, keyed by id: its texts, sprite, stat conditions, daily count,
    /// cooldown, reward chest, selection weighting, event type, duration, emote, call-to-action
    /// text, interstitial flag and feature flag. The three texts, the reward and the feature flag
    /// are stored as ids and resolved on demand through the properties below.
    /// </summary>
    public class VideoEventTemplate : RakshaItem {
        /// <summary>
        /// Key 1, and the only field Write emits unconditionally, so an empty id is still written
        /// rather than left out.
        /// </summary>
        public string id = string.Empty;
        [DefaultValue("")]
        public string Title_id = string.Empty;
        /// <summary>
        /// Cache behind the Title property; filled from Title_id by the getter or replaced by the
        /// setter, and never serialized itself.
        /// </summary>
        private com.torvinex.sharedlang.Translation _Title;
        [DefaultValue("")]
        public string Content_id = string.Empty;
        private com.torvinex.sharedlang.Translation _Content;
        [DefaultValue("")]
        public string Sprite = string.Empty;
        /// <summary>
        /// Starts as an empty array. Write emits it whenever it is not null, so an empty array is
        /// still written under key 5. A null array is not written and reads back as this empty
        /// initializer.
        /// </summary>
        public StatCondition[] Conditions = new StatCondition[0];
        [DefaultValue(0)]
        public int DailyCount = 0;
        [DefaultValue(0)]
        public int EventCooldown = 0;
        [DefaultValue("")]
        public string Reward_id = string.Empty;
        private ChestTemplate _Reward;
        /// <summary>
        /// Default is 1 rather than 0. Write omits exactly 1F and a reader keeps this initializer,
        /// so the attribute, the initializer and the comparison in Write must change together or 1
        /// would no longer round-trip.
        /// </summary>
        [DefaultValue(1F)]
        public float Weighting = 1F;
        /// <summary>
        /// Serialized as an unsigned integer under key 10 and omitted when it equals
        /// AfterFirstRace, which a reader then keeps from this initializer.
        /// </summary>
        [DefaultValue(VideoEventType.AfterFirstRace)]
        public VideoEventType Event = VideoEventType.AfterFirstRace;
        [DefaultValue(0)]
        public int EventDuration = 0;
        [DefaultValue("")]
        public string Emote = string.Empty;
        [DefaultValue("")]
        public string CTAText_id = string.Empty;
        private com.torvinex.sharedlang.Translation _CTAText;
        [DefaultValue(false)]
        public bool IsInterstitial = false;
        [DefaultValue("")]
        public string Feature_id = string.Empty;
        private FeatureFlag _Feature;
        public VideoEventTemplate() : base() {
        }

        public VideoEventTemplate(RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnore]
        public com.torvinex.sharedlang.Translation Title {
            // Asks _IsPropertyDirty about the cached translation and the current Title_id. Only
            // when it answers true does it replace the cache with LangConfig's GetTranslationById
            // result; otherwise the earlier object is returned without a lookup.
            get {
                if(_IsPropertyDirty(_Title, Title_id)) {
                    _Title = this.GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(Title_id);
                }
                return _Title;
            }

            set {
                // A null value clears the id to an empty string, so Write omits key 2. Otherwise
                // the object's own id is stored, keeping the serialized Title_id consistent with
                // the object this property returns.
                Title_id = (value == null ? string.Empty : value.id);
                _Title = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public com.torvinex.sharedlang.Translation Content {
            // Same resolve-on-demand pattern as Title, keyed by Content_id and looked up in
            // LangConfig.
            get {
                if(_IsPropertyDirty(_Content, Content_id)) {
                    _Content = this.GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(Content_id);
                }
                return _Content;
            }

            set {
                Content_id = (value == null ? string.Empty : value.id);
                _Content = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public ChestTemplate Reward {
            // Resolves the reward chest through GameConfig's GetChestDatabaseById, re-querying
            // only when _IsPropertyDirty returns true for the cache and Reward_id.
            get {
                if(_IsPropertyDirty(_Reward, Reward_id)) {
                    _Reward = this.GetDb<GameConfig>().GetChestDatabaseById(Reward_id);
                }
                return _Reward;
            }

            set {
                // Null clears Reward_id, so Write omits key 8 and a reader gets the empty
                // initializer back.
                Reward_id = (value == null ? string.Empty : value.id);
                _Reward = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public com.torvinex.sharedlang.Translation CTAText {
            // Same pattern as Title, using CTAText_id against LangConfig.
            get {
                if(_IsPropertyDirty(_CTAText, CTAText_id)) {
                    _CTAText = this.GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(CTAText_id);
                }
                return _CTAText;
            }

            set {
                CTAText_id = (value == null ? string.Empty : value.id);
                _CTAText = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public FeatureFlag Feature {
            // Looks the flag up with GameConfig's GetFeatureFlagDatabaseById whenever
            // _IsPropertyDirty reports the cache against Feature_id.
            get {
                if(_IsPropertyDirty(_Feature, Feature_id)) {
                    _Feature = this.GetDb<GameConfig>().GetFeatureFlagDatabaseById(Feature_id);
                }
                return _Feature;
            }

            set {
                Feature_id = (value == null ? string.Empty : value.id);
                _Feature = value;
            }
        }

        /// <summary>
        /// Handles one key and its value. Keys 1 to 15 each assign a single field, with enum keys
        /// read as unsigned integers and cast. Any other key goes to Skip rather than ending the
        /// read. A field whose key never arrives keeps its initializer value.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.Title_id = _input.ReadString();
                    break;
                case 3:
                    this.Content_id = _input.ReadString();
                    break;
                case 4:
                    this.Sprite = _input.ReadString();
                    break;
                case 5:
                    // The nested StatCondition list is read as objects and cast to the array type,
                    // replacing the initializer array outright.
                    this.Conditions = (StatCondition[])_input.ReadObjects(typeof(StatCondition));
                    break;
                case 6:
                    this.DailyCount = _input.ReadInt();
                    break;
                case 7:
                    this.EventCooldown = _input.ReadInt();
                    break;
                case 8:
                    this.Reward_id = _input.ReadString();
                    break;
                case 9:
                    this.Weighting = _input.ReadFloat();
                    break;
                case 10:
                    // A number with no matching VideoEventType member is still stored, since a C#
                    // enum cast does not check the value.
                    this.Event = (VideoEventType)_input.ReadUint();
                    break;
                case 11:
                    this.EventDuration = _input.ReadInt();
                    break;
                case 12:
                    this.Emote = _input.ReadString();
                    break;
                case 13:
                    this.CTAText_id = _input.ReadString();
                    break;
                case 14:
                    this.IsInterstitial = _input.ReadBool();
                    break;
                case 15:
                    this.Feature_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Writes fields in key order under the same numbers ReadKey expects. After id, each field
        /// is skipped when it is null, empty or equal to its initializer, and a reader's own
        /// initializer then restores the same value.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            _output.Write(1U, this.id);
            // IsNullOrEmpty treats null and "" alike: neither is written, and both read back as
            // the empty initializer.
            if(!string.IsNullOrEmpty(this.Title_id)) {
                _output.Write(2U, this.Title_id);
            }
            if(!string.IsNullOrEmpty(this.Content_id)) {
                _output.Write(3U, this.Content_id);
            }
            if(!string.IsNullOrEmpty(this.Sprite)) {
                _output.Write(4U, this.Sprite);
            }
            if(this.Conditions != null) {
                _output.Write(5U, this.Conditions);
            }
            if(this.DailyCount != 0) {
                _output.Write(6U, this.DailyCount);
            }
            if(this.EventCooldown != 0) {
                _output.Write(7U, this.EventCooldown);
            }
            if(!string.IsNullOrEmpty(this.Reward_id)) {
                _output.Write(8U, this.Reward_id);
            }
            // The comparison is exact, so a weighting of 1.0001F is written while exactly 1F is
            // left out.
            if(this.Weighting != 1F) {
                _output.Write(9U, this.Weighting);
            }
            if(this.Event != VideoEventType.AfterFirstRace) {
                // Cast to UInt32 to match the ReadUint and cast in ReadKey.
                _output.Write(10U, (System.UInt32)this.Event);
            }
            if(this.EventDuration != 0) {
                _output.Write(11U, this.EventDuration);
            }
            if(!string.IsNullOrEmpty(this.Emote)) {
                _output.Write(12U, this.Emote);
            }
            if(!string.IsNullOrEmpty(this.CTAText_id)) {
                _output.Write(13U, this.CTAText_id);
            }
            // Written only when true; false is the initializer a reader already has.
            if(this.IsInterstitial != false) {
                _output.Write(14U, this.IsInterstitial);
            }
            if(!string.IsNullOrEmpty(this.Feature_id)) {
                _output.Write(15U, this.Feature_id);
            }
        }
    }

    /// <summary>
    /// Mount settings for one weapon: aim angle, position and distance offsets, upgrade reference,
    /// launch and target types, target offset and multiplier, buff flag, launch delay and parent
    /// rotation, plus a WeaponProgressionTemplate reference by id. It has no id of its own, so
    /// every key is optional in Write.
    /// </summary>
    public class WeaponHardpointItem : RakshaItem {
        [DefaultValue(0F)]
        public float aimAngle = 0F;
        [DefaultValue("")]
        public string weaponProgression_id = string.Empty;
        private WeaponProgressionTemplate _weaponProgression;
        [DefaultValue(0F)]
        public float positionOffset = 0F;
        [DefaultValue(0F)]
        public float distanceOffset = 0F;
        [DefaultValue(UpgradeType.None)]
        public UpgradeType upgradeRef = UpgradeType.None;
        [DefaultValue(LaunchType.Fixed)]
        public LaunchType launchType = LaunchType.Fixed;
        [DefaultValue(0F)]
        public float targetOffset = 0F;
        /// <summary>
        /// Like Weighting, the default here is 1. Write omits exactly 1F, so the attribute,
        /// initializer and comparison must change together.
        /// </summary>
        [DefaultValue(1F)]
        public float targetMultiplier = 1F;
        [DefaultValue(TargetType.Fixed)]
        public TargetType targetType = TargetType.Fixed;
        [DefaultValue(false)]
        public bool affectedByBuffs = false;
        [DefaultValue(0F)]
        public float launchDelay = 0F;
        [DefaultValue(false)]
        public bool rotateParent = false;
        public WeaponHardpointItem() : base() {
        }

        public WeaponHardpointItem(RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnore]
        public WeaponProgressionTemplate weaponProgression {
            // Resolves through GameConfig's GetWeaponProgressionDatabaseById when _IsPropertyDirty
            // returns true for the cache and weaponProgression_id.
            get {
                if(_IsPropertyDirty(_weaponProgression, weaponProgression_id)) {
                    _weaponProgression = this.GetDb<GameConfig>().GetWeaponProgressionDatabaseById(weaponProgression_id);
                }
                return _weaponProgression;
            }

            set {
                // Null empties the id, so key 3 is dropped from Write output.
                weaponProgression_id = (value == null ? string.Empty : value.id);
                _weaponProgression = value;
            }
        }

        /// <summary>
        /// Keys 1 and 3 to 13 are read. Key 2 has no case, so a value under it is skipped, and
        /// Write never emits it.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    this.aimAngle = _input.ReadFloat();
                    break;
                case 3:
                    this.weaponProgression_id = _input.ReadString();
                    break;
                case 4:
                    this.positionOffset = _input.ReadFloat();
                    break;
                case 5:
                    this.distanceOffset = _input.ReadFloat();
                    break;
                case 6:
                    // All three enum keys here are unsigned integers cast without range checks,
                    // mirroring the UInt32 casts in Write.
                    this.upgradeRef = (UpgradeType)_input.ReadUint();
                    break;
                case 7:
                    this.launchType = (LaunchType)_input.ReadUint();
                    break;
                case 8:
                    this.targetOffset = _input.ReadFloat();
                    break;
                case 9:
                    this.targetMultiplier = _input.ReadFloat();
                    break;
                case 10:
                    this.targetType = (TargetType)_input.ReadUint();
                    break;
                case 11:
                    this.affectedByBuffs = _input.ReadBool();
                    break;
                case 12:
                    this.launchDelay = _input.ReadFloat();
                    break;
                case 13:
                    this.rotateParent = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Every field is conditional. An item holding only defaults writes nothing at all and
        /// reads back identical.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            if(this.aimAngle != 0F) {
                _output.Write(1U, this.aimAngle);
            }
            if(!string.IsNullOrEmpty(this.weaponProgression_id)) {
                _output.Write(3U, this.weaponProgression_id);
            }
            if(this.positionOffset != 0F) {
                _output.Write(4U, this.positionOffset);
            }
            if(this.distanceOffset != 0F) {
                _output.Write(5U, this.distanceOffset);
            }
            if(this.upgradeRef != UpgradeType.None) {
                _output.Write(6U, (System.UInt32)this.upgradeRef);
            }
            if(this.launchType != LaunchType.Fixed) {
                _output.Write(7U, (System.UInt32)this.launchType);
            }
            if(this.targetOffset != 0F) {
                _output.Write(8U, this.targetOffset);
            }
            if(this.targetMultiplier != 1F) {
                _output.Write(9U, this.targetMultiplier);
            }
            if(this.targetType != TargetType.Fixed) {
                _output.Write(10U, (System.UInt32)this.targetType);
            }
            if(this.affectedByBuffs != false) {
                _output.Write(11U, this.affectedByBuffs);
            }
            if(this.launchDelay != 0F) {
                _output.Write(12U, this.launchDelay);
            }
            if(this.rotateParent != false) {
                _output.Write(13U, this.rotateParent);
            }
        }
    }

    /// <summary>
    /// One level entry of a weapon progression, holding nothing but a WeaponTemplate reference.
    /// </summary>
    public class WeaponProgressionItem : RakshaItem {
        [DefaultValue("")]
        public string weapon_id = string.Empty;
        private WeaponTemplate _weapon;
        public WeaponProgressionItem() : base() {
        }

        public WeaponProgressionItem(RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnore]
        public WeaponTemplate weapon {
            // Resolves the weapon with GameConfig's GetWeaponDatabaseById when _IsPropertyDirty
            // returns true for the cache and weapon_id.
            get {
                if(_IsPropertyDirty(_weapon, weapon_id)) {
                    _weapon = this.GetDb<GameConfig>().GetWeaponDatabaseById(weapon_id);
                }
                return _weapon;
            }

            set {
                weapon_id = (value == null ? string.Empty : value.id);
                _weapon = value;
            }
        }

        /// <summary>
        /// Only key 2 is read. Key 1 and all others are skipped.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 2:
                    this.weapon_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// With an empty weapon_id, Write emits nothing, and the item reads back with an empty id
        /// and no weapon.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            if(!string.IsNullOrEmpty(this.weapon_id)) {
                _output.Write(2U, this.weapon_id);
            }
        }
    }

    /// <summary>
    /// A named list of WeaponProgressionItem levels. WeaponHardpointItem reaches it by id through
    /// GetWeaponProgressionDatabaseById.
    /// </summary>
    public class WeaponProgressionTemplate : RakshaItem {
        public string id = string.Empty;
        /// <summary>
        /// Written under key 2 whenever not null, so an empty array is still emitted. The array
        /// position is the only ordering the levels carry.
        /// </summary>
        public WeaponProgressionItem[] weaponLevels = new WeaponProgressionItem[0];
        public WeaponProgressionTemplate() : base() {
        }

        public WeaponProgressionTemplate(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    // Nested items are read as objects and cast to the array type, replacing the
                    // empty initializer.
                    this.weaponLevels = (WeaponProgressionItem[])_input.ReadObjects(typeof(WeaponProgressionItem));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // The id is written unconditionally, as in the other id-bearing records.
            _output.Write(1U, this.id);
            if(this.weaponLevels != null) {
                _output.Write(2U, this.weaponLevels);
            }
        }
    }

    /// <summary>
    /// Groups weapon hardpoints with a mount position and distance and an on-hit buff reference
    /// stored by id.
    /// </summary>
    public class WeaponSystem : RakshaItem {
        public WeaponHardpointItem[] weaponHardpoints = new WeaponHardpointItem[0];
        [DefaultValue(0F)]
        public float MountPosition = 0F;
        [DefaultValue(0F)]
        public float MountDistance = 0F;
        [DefaultValue("")]
        public string onHitBuff_id = string.Empty;
        private BuffTemplate _onHitBuff;
        public WeaponSystem() : base() {
        }

        public WeaponSystem(RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnore]
        public BuffTemplate onHitBuff {
            // Resolves the buff through GameConfig's GetBuffDatabaseById when _IsPropertyDirty
            // returns true for the cache and onHitBuff_id.
            get {
                if(_IsPropertyDirty(_onHitBuff, onHitBuff_id)) {
                    _onHitBuff = this.GetDb<GameConfig>().GetBuffDatabaseById(onHitBuff_id);
                }
                return _onHitBuff;
            }

            set {
                // Null empties onHitBuff_id, so key 4 is not written.
                onHitBuff_id = (value == null ? string.Empty : value.id);
                _onHitBuff = value;
            }
        }

        /// <summary>
        /// Key numbers follow the serialized layout, not declaration order. weaponHardpoints,
        /// declared first, is key 3, after the two mount floats.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    this.MountPosition = _input.ReadFloat();
                    break;
                case 2:
                    this.MountDistance = _input.ReadFloat();
                    break;
                case 3:
                    this.weaponHardpoints = (WeaponHardpointItem[])_input.ReadObjects(typeof(WeaponHardpointItem));
                    break;
                case 4:
                    this.onHitBuff_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if(this.MountPosition != 0F) {
                _output.Write(1U, this.MountPosition);
            }
            if(this.MountDistance != 0F) {
                _output.Write(2U, this.MountDistance);
            }
            // A non-null but empty hardpoint array is still written. A null one is skipped and
            // reads back as the empty initializer.
            if(this.weaponHardpoints != null) {
                _output.Write(3U, this.weaponHardpoints);
            }
            if(!string.IsNullOrEmpty(this.onHitBuff_id)) {
                _output.Write(4U, this.onHitBuff_id);
            }
        }
    }

    /// <summary>
    /// Firing parameters for one weapon: rate of fire, shot count and spacing, prefab, projectile
    /// reference, level modifier, reload time, ammo count, base damage, sound event name, weapon
    /// type and an optional nested ColorTemplate.
    /// </summary>
    public class WeaponTemplate : RakshaItem {
        public string id = string.Empty;
        [DefaultValue(0F)]
        public float rateOfFire = 0F;
        [DefaultValue(0)]
        public int numShots = 0;
        [DefaultValue(0F)]
        public float shotSpacing = 0F;
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue("")]
        public string projectile_id = string.Empty;
        private ProjectileTemplate _projectile;
        [DefaultValue(0F)]
        public float levelModifier = 0F;
        [DefaultValue(0F)]
        public float reloadTime = 0F;
        [DefaultValue(0)]
        public int ammoCount = 0;
        [DefaultValue(0F)]
        public float baseDamage = 0F;
        /// <summary>
        /// The non-empty default "Shoot" is what Write compares against. The attribute, initializer
        /// and that comparison must stay identical, or the default would stop round-tripping.
        /// </summary>
        [DefaultValue("Shoot")]
        public string SFXEvent = "Shoot";
        [DefaultValue(WeaponType.Projectile)]
        public WeaponType type = WeaponType.Projectile;
        /// <summary>
        /// A nested object rather than an id reference, so it is serialized inline under key 50 and
        /// stays null when absent.
        /// </summary>
        [DefaultValue((string)null)]
        public ColorTemplate Colors = null;
        public WeaponTemplate() : base() {
        }

        public WeaponTemplate(RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnore]
        public ProjectileTemplate projectile {
            // Resolves the projectile with GameConfig's GetProjectileDatabaseById when
            // _IsPropertyDirty returns true for the cache and projectile_id.
            get {
                if(_IsPropertyDirty(_projectile, projectile_id)) {
                    _projectile = this.GetDb<GameConfig>().GetProjectileDatabaseById(projectile_id);
                }
                return _projectile;
            }

            set {
                // Null empties projectile_id, so key 10 is left out of Write output.
                projectile_id = (value == null ? string.Empty : value.id);
                _projectile = value;
            }
        }

        /// <summary>
        /// Keys 1, 5, 6, 8 to 16 and 50 are read. Keys 2, 3, 4 and 7 have no case, so values under
        /// them go to Skip, and Write never produces them.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 5:
                    this.rateOfFire = _input.ReadFloat();
                    break;
                case 6:
                    this.numShots = _input.ReadInt();
                    break;
                case 8:
                    this.shotSpacing = _input.ReadFloat();
                    break;
                case 9:
                    this.prefab = _input.ReadString();
                    break;
                case 10:
                    this.projectile_id = _input.ReadString();
                    break;
                case 11:
                    this.levelModifier = _input.ReadFloat();
                    break;
                case 12:
                    this.reloadTime = _input.ReadFloat();
                    break;
                case 13:
                    this.ammoCount = _input.ReadInt();
                    break;
                case 14:
                    this.baseDamage = _input.ReadFloat();
                    break;
                case 15:
                    this.SFXEvent = _input.ReadString();
                    break;
                case 16:
                    this.type = (WeaponType)_input.ReadUint();
                    break;
                case 50:
                    // A single nested object is read with ReadObject and cast. This differs from
                    // the arrays elsewhere, which use ReadObjects.
                    this.Colors = (ColorTemplate)_input.ReadObject(typeof(ColorTemplate));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            _output.Write(1U, this.id);
            if(this.rateOfFire != 0F) {
                _output.Write(5U, this.rateOfFire);
            }
            if(this.numShots != 0) {
                _output.Write(6U, this.numShots);
            }
            if(this.shotSpacing != 0F) {
                _output.Write(8U, this.shotSpacing);
            }
            if(!string.IsNullOrEmpty(this.prefab)) {
                _output.Write(9U, this.prefab);
            }
            if(!string.IsNullOrEmpty(this.projectile_id)) {
                _output.Write(10U, this.projectile_id);
            }
            if(this.levelModifier != 0F) {
                _output.Write(11U, this.levelModifier);
            }
            if(this.reloadTime != 0F) {
                _output.Write(12U, this.reloadTime);
            }
            if(this.ammoCount != 0) {
                _output.Write(13U, this.ammoCount);
            }
            if(this.baseDamage != 0F) {
                _output.Write(14U, this.baseDamage);
            }
            // The test is exact inequality with "Shoot" rather than IsNullOrEmpty, so an empty
            // SFXEvent differs from the default and is still written. Only the exact string
            // "Shoot" is omitted.
            if(this.SFXEvent != "Shoot") {
                _output.Write(15U, this.SFXEvent);
            }
            if(this.type != WeaponType.Projectile) {
                // Non-default weapon types are cast to UInt32 to match ReadUint in ReadKey.
                _output.Write(16U, (System.UInt32)this.type);
            }
            // Colors is written only when present; when it is absent, a reader leaves it null.
            if(this.Colors != null) {
                _output.Write(50U, this.Colors, true);
            }
        }
    }

    /// <summary>
    /// A word, its replacement and a WordSanitizationMode, with no id. All three keys are optional
    /// in Write, so an entry left entirely at defaults serializes to nothing.
    /// </summary>
    public class WordSanitizations : RakshaItem {
        [DefaultValue("")]
        public string BadWord = string.Empty;
        [DefaultValue("")]
        public string ReplacementWord = string.Empty;
        [DefaultValue(WordSanitizationMode.Anywhere)]
        public WordSanitizationMode Mode = WordSanitizationMode.Anywhere;
        public WordSanitizations() : base() {
        }

        public WordSanitizations(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    this.BadWord = _input.ReadString();
                    break;
                case 2:
                    this.ReplacementWord = _input.ReadString();
                    break;
                case 3:
                    // An unsigned value is cast to WordSanitizationMode without a range check.
                    this.Mode = (WordSanitizationMode)_input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if(!string.IsNullOrEmpty(this.BadWord)) {
                _output.Write(1U, this.BadWord);
            }
            if(!string.IsNullOrEmpty(this.ReplacementWord)) {
                _output.Write(2U, this.ReplacementWord);
            }
            // Anywhere is the initializer, so only other modes are written.
            if(this.Mode != WordSanitizationMode.Anywhere) {
                _output.Write(3U, (System.UInt32)this.Mode);
            }
        }
    }

    /// <summary>
    /// One row pairing a level differential with an XP modifier. Zero in either field is omitted by
    /// Write and reads back as zero from the initializer.
    /// </summary>
    public class XPBalanceTableItem : RakshaItem {
        [DefaultValue(0)]
        public int levelDifferential = 0;
        [DefaultValue(0F)]
        public float xpModifier = 0F;
        public XPBalanceTableItem() : base() {
        }

        public XPBalanceTableItem(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    // Read with ReadInt, so negative differentials are accepted. A negative value
                    // is not zero, so Write emits it.
                    this.levelDifferential = _input.ReadInt();
                    break;
                case 2:
                    this.xpModifier = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if(this.levelDifferential != 0) {
                _output.Write(1U, this.levelDifferential);
            }
            if(this.xpModifier != 0F) {
                _output.Write(2U, this.xpModifier);
            }
        }
    }

    /// <summary>
    /// Spawn settings for one zone, keyed by id: minimum and maximum vehicle spawn intervals, an
    /// obstacle spawn interval, an initial obstacle-free interval and a spawn mode, plus enemy,
    /// rival and boss vehicle lists and an obstacle sequence list. The lists are stored as id
    /// arrays and resolved into typed arrays on demand.
    /// </summary>
    public class ZoneFaunaTemplate : RakshaItem {
        public string id = string.Empty;
        [DefaultValue(0)]
        public int MinVehicleSpawnInterval = 0;
        [DefaultValue(0)]
        public int MaxVehicleSpawnInterval = 0;
        [DefaultValue(0)]
        public int ObstacleSpawnInterval = 0;
        /// <summary>
        /// The id array is the serialized form. The private array beside it is only a resolved
        /// cache.
        /// </summary>
        public string[] Enemies_id = new string[0];
        private VehicleTemplate[] _Enemies;
        public string[] Rivals_id = new string[0];
        private VehicleTemplate[] _Rivals;
        public string[] Bosses_id = new string[0];
        private VehicleTemplate[] _Bosses;
        public string[] Obstacles_id = new string[0];
        private ObstacleSequenceTemplate[] _Obstacles;
        [DefaultValue(AISpawnMode.StandardLanes)]
        public AISpawnMode SpawnMode = AISpawnMode.StandardLanes;
        /// <summary>
        /// A non-zero default. Write omits exactly 10000, so the attribute, initializer and
        /// comparison must agree.
        /// </summary>
        [DefaultValue(10000)]
        public int InitialNoObstacleInterval = 10000;
        public ZoneFaunaTemplate() : base() {
        }

        public ZoneFaunaTemplate(RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnore]
        public VehicleTemplate[] Enemies {
            // Unlike the single references, which consult _IsPropertyDirty, this cache is filled
            // only while it is null. Once it is loaded, later changes to Enemies_id, including
            // assignments by ReadKey, are not seen until the setter stores a new array or null.
            get {
                if(_Enemies == null) {
                    _Enemies = this.GetDb<GameConfig>().GetNpcVehicleDatabaseList(Enemies_id);
                }
                return _Enemies;
            }

            set {
                // Rebuilds Enemies_id by passing each element's id through _GetListIds, then
                // caches the same array. Assigning null leaves the cache null, so the next get
                // looks the list up again.
                Enemies_id = _GetListIds(value, delegate(VehicleTemplate o) {
                    return o.id;
                });
                _Enemies = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public VehicleTemplate[] Rivals {
            // Same fill-once cache as Enemies, loaded through GetRivalVehicleDatabaseList from
            // Rivals_id.
            get {
                if(_Rivals == null) {
                    _Rivals = this.GetDb<GameConfig>().GetRivalVehicleDatabaseList(Rivals_id);
                }
                return _Rivals;
            }

            set {
                // Keeps Rivals_id in step with the assigned array, as the Enemies setter does.
                Rivals_id = _GetListIds(value, delegate(VehicleTemplate o) {
                    return o.id;
                });
                _Rivals = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public VehicleTemplate[] Bosses {
            // Fill-once cache loaded through GetBossVehicleDatabaseList from Bosses_id.
            get {
                if(_Bosses == null) {
                    _Bosses = this.GetDb<GameConfig>().GetBossVehicleDatabaseList(Bosses_id);
                }
                return _Bosses;
            }

            set {
                Bosses_id = _GetListIds(value, delegate(VehicleTemplate o) {
                    return o.id;
                });
                _Bosses = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public ObstacleSequenceTemplate[] Obstacles {
            // Fill-once cache of obstacle sequences, loaded through
            // GetObstacleSequenceDatabaseList from Obstacles_id.
            get {
                if(_Obstacles == null) {
                    _Obstacles = this.GetDb<GameConfig>().GetObstacleSequenceDatabaseList(Obstacles_id);
                }
                return _Obstacles;
            }

            set {
                // Derives Obstacles_id from each sequence's id before caching the array.
                Obstacles_id = _GetListIds(value, delegate(ObstacleSequenceTemplate o) {
                    return o.id;
                });
                _Obstacles = value;
            }
        }

        /// <summary>
        /// Keys 5 to 8 carry plain string arrays read with ReadStrings. They replace the id arrays
        /// but leave any already-filled typed caches untouched.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch(_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.MinVehicleSpawnInterval = _input.ReadInt();
                    break;
                case 3:
                    this.MaxVehicleSpawnInterval = _input.ReadInt();
                    break;
                case 4:
                    this.ObstacleSpawnInterval = _input.ReadInt();
                    break;
                case 5:
                    this.Enemies_id = _input.ReadStrings();
                    break;
                case 6:
                    this.Rivals_id = _input.ReadStrings();
                    break;
                case 7:
                    this.Bosses_id = _input.ReadStrings();
                    break;
                case 8:
                    this.Obstacles_id = _input.ReadStrings();
                    break;
                case 9:
                    this.SpawnMode = (AISpawnMode)_input.ReadUint();
                    break;
                case 10:
                    this.InitialNoObstacleInterval = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// After the unconditional id, scalar fields are omitted at their defaults. The four id
        /// arrays are written every time, with no null check, unlike the object arrays in the other
        /// records.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            _output.Write(1U, this.id);
            if(this.MinVehicleSpawnInterval != 0) {
                _output.Write(2U, this.MinVehicleSpawnInterval);
            }
            if(this.MaxVehicleSpawnInterval != 0) {
                _output.Write(3U, this.MaxVehicleSpawnInterval);
            }
            if(this.ObstacleSpawnInterval != 0) {
                _output.Write(4U, this.ObstacleSpawnInterval);
            }
            _output.Write(5U, this.Enemies_id);
            _output.Write(6U, this.Rivals_id);
            _output.Write(7U, this.Bosses_id);
            _output.Write(8U, this.Obstacles_id);
            if(this.SpawnMode != AISpawnMode.StandardLanes) {
                _output.Write(9U, (System.UInt32)this.SpawnMode);
            }
            // Compared against 10000, the initializer, so that value is left out and a reader
            // restores it from the initializer.
            if(this.InitialNoObstacleInterval != 10000) {
                _output.Write(10U, this.InitialNoObstacleInterval);
            }
        }
    }
}
