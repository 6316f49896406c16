/*
 * Defines the request, response and persisted message types, each mapping its public fields to
 * numbered keys through the raksha ProtoItem base or BaseCommsPersistence. Reading goes through
 * ReadKey, which takes one key and assigns the matching field, skipping any key it does not know.
 * Writing goes through Write, which emits fields in key order and, for many fields, leaves out a
 * value equal to its initializer. The Persisted classes keep their own fields inside one nested
 * message under a class-specific key. A private flag switches their ReadKey and Write between the
 * base level and that nested level.
 */
namespace com.torvinex.pangolin.commands {
  using System;
  using System.ComponentModel;
  using raksha;


    /// <summary>
    /// Request carrying a store receipt and price context. Write emits all five keys
    /// unconditionally, so empty strings still go on the wire, and a reader that misses a key keeps
    /// the empty-string initializer.
    /// </summary>
    public class ConsumePurchaseReq : raksha.ProtoItem {
        public com.torvinex.pangolin.model.StoreType storeType;
        public String receiptJson = string.Empty;
        public String localPrice = string.Empty;
        public String currencyCode = string.Empty;
        public String storeLocale = string.Empty;

        public ConsumePurchaseReq() {}

        /// <summary>
        /// Called with one key at a time, and each case assigns one field, so a key repeated in the
        /// input overwrites the earlier value.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                // The uint is cast to the enum without a range check, so a number with no matching
                // StoreType member is kept as an undefined enum value.
                case 1: storeType = (com.torvinex.pangolin.model.StoreType)_input.ReadUint(); break;
                case 2: receiptJson = _input.ReadString(); break;
                case 3: localPrice = _input.ReadString(); break;
                case 4: currencyCode = _input.ReadString(); break;
                case 5: storeLocale = _input.ReadString(); break;
                // Unknown keys are skipped rather than rejected, so a sender can add keys this
                // reader simply ignores.
                default: _input.Skip(); break;
            }
        }

        /// <summary>
        /// storeType is cast to uint to select the unsigned overload, matching the ReadUint used
        /// for key 1 in ReadKey.
        /// </summary>
        override public void Write(ProtoOutput _output) {
            _output.Write( 1, (uint)this.storeType );
            _output.Write( 2, this.receiptJson );
            _output.Write( 3, this.localPrice );
            _output.Write( 4, this.currencyCode );
            _output.Write( 5, this.storeLocale );
        }
    }

    public class ConsumePurchaseResp : raksha.ProtoItem {
        /// <summary>
        /// Both arrays start empty, so a message with no key 1 or key 2 reads back as empty arrays,
        /// not null.
        /// </summary>
        public ConsumePurchaseResult[] consumedPurchaseResults = new ConsumePurchaseResult[0];
        public com.torvinex.pangolin.config.Reward[] rewards = new com.torvinex.pangolin.config.Reward[0];

        public ConsumePurchaseResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: consumedPurchaseResults = (ConsumePurchaseResult[])_input.ReadObjects(typeof(ConsumePurchaseResult)); break;
                // Reward elements are built through the Reward.ReadAndCreate factory passed here
                // instead of by type alone. Every Reward array read in this file uses this same
                // factory.
                case 2: rewards = (com.torvinex.pangolin.config.Reward[])_input.ReadObjects(typeof(com.torvinex.pangolin.config.Reward), com.torvinex.pangolin.config.Reward.ReadAndCreate); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            // A null array is left out entirely, while an empty array is still passed to Write.
            if ( this.consumedPurchaseResults != null ) _output.Write( 1, (ProtoItem[])this.consumedPurchaseResults);
            if ( this.rewards != null ) _output.Write( 2, (ProtoItem[])this.rewards);
        }
    }

    /// <summary>
    /// Write always emits result, retry and bug, even when they are zero or false, but leaves out
    /// each string that is null or empty. For example, transactionId "t1" with the other strings
    /// empty writes keys 1 to 4 only, and a reader then keeps string.Empty for keys 5 to 7.
    /// </summary>
    public class ConsumePurchaseResult : raksha.ProtoItem {
        public PurchaseResult result;
        public bool retry;
        public bool bug;
        /// <summary>
        /// DefaultValueAttribute is metadata only. The empty-string initializer below is what sets
        /// the value, and the attribute matches the value Write omits.
        /// </summary>
        [DefaultValueAttribute("")]
        public String transactionId = string.Empty;
        [DefaultValueAttribute("")]
        public String skuId = string.Empty;
        [DefaultValueAttribute("")]
        public String inAppPurchaseChestId = string.Empty;
        [DefaultValueAttribute("")]
        public String shopItemId = string.Empty;

        public ConsumePurchaseResult() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: result = (PurchaseResult)_input.ReadUint(); break;
                case 2: retry = _input.ReadBool(); break;
                case 3: bug = _input.ReadBool(); break;
                case 4: transactionId = _input.ReadString(); break;
                case 5: skuId = _input.ReadString(); break;
                case 6: inAppPurchaseChestId = _input.ReadString(); break;
                case 7: shopItemId = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, (uint)this.result );
            _output.Write( 2, this.retry );
            _output.Write( 3, this.bug );
            if ( !string.IsNullOrEmpty(this.transactionId) ) _output.Write( 4, this.transactionId );
            if ( !string.IsNullOrEmpty(this.skuId) ) _output.Write( 5, this.skuId );
            if ( !string.IsNullOrEmpty(this.inAppPurchaseChestId) ) _output.Write( 6, this.inAppPurchaseChestId );
            if ( !string.IsNullOrEmpty(this.shopItemId) ) _output.Write( 7, this.shopItemId );
        }
    }

    /// <summary>
    /// rewardId is always written, while result is left out when it is Unknown. A reader that finds
    /// no key 2 keeps Unknown from the initializer, so the value comes back the same either way.
    /// </summary>
    public class ConsumeRewardResult : raksha.ProtoItem {
        public String rewardId = string.Empty;
        [global::System.ComponentModel.DefaultValueAttribute(ConsumeRewardResultStatus.Unknown)]
        public ConsumeRewardResultStatus result = ConsumeRewardResultStatus.Unknown;

        public ConsumeRewardResult() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: rewardId = _input.ReadString(); break;
                case 2: result = (ConsumeRewardResultStatus)_input.ReadUint(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, this.rewardId );
            if ( this.result != ConsumeRewardResultStatus.Unknown ) _output.Write( 2, (uint)this.result );
        }
    }

    /// <summary>
    /// Key 1 holds the reward id list and key 2 an optional profile. The switch in ReadKey follows
    /// the key numbers, not the order in which the fields are declared.
    /// </summary>
    public class ConsumeRewardsReq : raksha.ProtoItem {
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.UserProfileTO userProfile = null;
        public String[] rewardIds = new String[0];

        public ConsumeRewardsReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: rewardIds = _input.ReadStrings(); break;
                case 2: userProfile = (com.torvinex.pangolin.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.UserProfileTO)); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            // rewardIds is written without a null check, unlike the profile below, so it has to
            // stay non-null. The empty-array initializer covers the unset case.
            _output.Write( 1, this.rewardIds );
            if ( this.userProfile != null ) _output.Write(2, (ProtoItem)this.userProfile, true);
        }
    }

    /// <summary>
    /// Carries an array of ConsumeRewardResult under key 1. An absent key leaves the empty array,
    /// and a null array is not written.
    /// </summary>
    public class ConsumeRewardsResp : raksha.ProtoItem {
        public ConsumeRewardResult[] results = new ConsumeRewardResult[0];

        public ConsumeRewardsResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: results = (ConsumeRewardResult[])_input.ReadObjects(typeof(ConsumeRewardResult)); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( this.results != null ) _output.Write( 1, (ProtoItem[])this.results);
        }
    }

    // Generic empty response.
    public class EmptyResp : raksha.ProtoItem {

        public EmptyResp() {}

        /// <summary>
        /// Every key is skipped, so any payload is accepted and discarded. Write below adds no
        /// fields.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
        }
    }

    /// <summary>
    /// All four fields are always written. count starts at 50, so a message without key 3 reads
    /// back with count 50 rather than 0, while offset and includeMyPosition fall back to 0 and
    /// false.
    /// </summary>
    public class GetLeaderboardReq : raksha.ProtoItem {
        public com.torvinex.pangolin.model.LeaderboardType leaderboardType;
        public int offset;
        public int count = 50;
        public bool includeMyPosition;

        public GetLeaderboardReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: leaderboardType = (com.torvinex.pangolin.model.LeaderboardType)_input.ReadUint(); break;
                // offset and count use ReadInt, paired with the int overload of Write. Changing
                // either field's type would require changing both sides.
                case 2: offset = _input.ReadInt(); break;
                case 3: count = _input.ReadInt(); break;
                case 4: includeMyPosition = _input.ReadBool(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, (uint)this.leaderboardType );
            _output.Write( 2, this.offset );
            _output.Write( 3, this.count );
            _output.Write( 4, this.includeMyPosition );
        }
    }

    /// <summary>
    /// MyPosition uses -1 as its default. Write leaves key 2 out when the value is -1, and a reader
    /// that finds no key 2 keeps -1, so -1 comes back without being sent. A position of 5 writes
    /// key 2 and reads back 5.
    /// </summary>
    public class GetLeaderboardResp : raksha.ProtoItem {
        [DefaultValueAttribute(-1)]
        public long MyPosition = -1;
        public com.torvinex.pangolin.model.LeagueRoomEntryTO[] Players = new com.torvinex.pangolin.model.LeagueRoomEntryTO[0];

        public GetLeaderboardResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                // Key 1 is Players even though MyPosition is declared first. The key numbers, not
                // the field order, decide the layout on the wire.
                case 1: Players = (com.torvinex.pangolin.model.LeagueRoomEntryTO[])_input.ReadObjects(typeof(com.torvinex.pangolin.model.LeagueRoomEntryTO)); break;
                case 2: MyPosition = _input.ReadLong(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( this.Players != null ) _output.Write( 1, (ProtoItem[])this.Players);
            if ( this.MyPosition != -1 ) _output.Write( 2, this.MyPosition );
        }
    }

    /// <summary>
    /// Sends a string array under key 1, written without a null check and read back through
    /// ReadStrings. An absent key leaves the empty array.
    /// </summary>
    public class GetLeaguePlayerInfoReq : raksha.ProtoItem {
        public String[] Clides = new String[0];

        public GetLeaguePlayerInfoReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: Clides = _input.ReadStrings(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, this.Clides );
        }
    }

    /// <summary>
    /// Uses the same LeagueRoomEntryTO array under key 1 as GetLeaderboardResp, but has no position
    /// field.
    /// </summary>
    public class GetLeaguePlayerInfoResp : raksha.ProtoItem {
        public com.torvinex.pangolin.model.LeagueRoomEntryTO[] Players = new com.torvinex.pangolin.model.LeagueRoomEntryTO[0];

        public GetLeaguePlayerInfoResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: Players = (com.torvinex.pangolin.model.LeagueRoomEntryTO[])_input.ReadObjects(typeof(com.torvinex.pangolin.model.LeagueRoomEntryTO)); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( this.Players != null ) _output.Write( 1, (ProtoItem[])this.Players);
        }
    }

    /// <summary>
    /// Stores its fields in two levels. The outer level belongs to BaseCommsPersistence, and key 13
    /// holds a nested message with eventId, missionId and userProfile. The _rwself flag says which
    /// level ReadKey and Write are serving, and it is set only for the duration of the nested read
    /// or write.
    /// </summary>
    public class PersistedCompleteEventMission : BaseCommsPersistence {
        [DefaultValueAttribute("")]
        public String eventId = string.Empty;
        [DefaultValueAttribute("")]
        public String missionId = string.Empty;
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.UserProfileTO userProfile = null;
        /// <summary>
        /// This is a per-instance flag, so one instance must not be read and written from two
        /// places at once; otherwise one call would see the other's level.
        /// </summary>
        private bool _rwself;

        public PersistedCompleteEventMission() {}

        public PersistedCompleteEventMission(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            // Nested level. Keys here are numbered from 1 inside the key 13 message, so they do
            // not collide with the base class's outer keys.
            if ( _rwself ) {
                switch ( _key ) {
                    case 1: eventId = _input.ReadString(); break;
                    case 2: missionId = _input.ReadString(); break;
                    case 3: userProfile = (com.torvinex.pangolin.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.UserProfileTO)); break;
                    default: _input.Skip(); break;
                }
            } else {
                switch ( _key ) {
                    // ReadObject(this) feeds the nested message's keys back into this same
                    // ReadKey. With the flag set, those calls land in the branch above, and
                    // clearing the flag afterwards returns later outer keys to the base.
                    case 13: {
                        _rwself = true;
                        _input.ReadObject(this);
                        _rwself = false;
                        break;
                    }
                    // Every other outer key goes to BaseCommsPersistence, so the base must not use
                    // key 13 itself.
                    default: base.ReadKey(_key, _input); break;
                }
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( !_rwself ) {
                // Base fields are written first, then the nested message. Write(13, this, true)
                // calls back into this Write, and the flag makes that inner call emit only the
                // class's own fields instead of nesting again.
                base.Write(_output);
                _rwself = true;
                _output.Write(13, this, true);
                _rwself = false;
            } else {
                // Inside the nested message, each field is left out when empty or null, matching
                // the initializers a reader keeps.
                if ( !string.IsNullOrEmpty(this.eventId) ) _output.Write( 1, this.eventId );
                if ( !string.IsNullOrEmpty(this.missionId) ) _output.Write( 2, this.missionId );
                if ( this.userProfile != null ) _output.Write(3, (ProtoItem)this.userProfile, true);
            }
        }
    }

    /// <summary>
    /// Has no fields of its own, yet still writes an empty nested message under key 11 and, when
    /// reading, skips every key inside it. Only the BaseCommsPersistence fields carry data.
    /// </summary>
    public class PersistedCompleteRestoreAudit : BaseCommsPersistence {
        private bool _rwself;

        public PersistedCompleteRestoreAudit() {}

        public PersistedCompleteRestoreAudit(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            if ( _rwself ) {
                switch ( _key ) {
                    default: _input.Skip(); break;
                }
            } else {
                switch ( _key ) {
                    // Keys 8 through 13 are each used by one Persisted class in this file; this
                    // class owns 11.
                    case 11: {
                        _rwself = true;
                        _input.ReadObject(this);
                        _rwself = false;
                        break;
                    }
                    default: base.ReadKey(_key, _input); break;
                }
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( !_rwself ) {
                base.Write(_output);
                _rwself = true;
                _output.Write(11, this, true);
                _rwself = false;
            } else {
            }
        }
    }

    /// <summary>
    /// The nested message under key 9 carries the rewards array at key 2 and an optional
    /// backupProfile at key 3. Key 1 is neither read nor written at this level, so a key 1 found
    /// inside is skipped.
    /// </summary>
    public class PersistedConsumeRewards : BaseCommsPersistence {
        public com.torvinex.pangolin.config.Reward[] rewards = new com.torvinex.pangolin.config.Reward[0];
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.UserProfileTO backupProfile = null;
        private bool _rwself;

        public PersistedConsumeRewards() {}

        public PersistedConsumeRewards(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            if ( _rwself ) {
                switch ( _key ) {
                    case 2: rewards = (com.torvinex.pangolin.config.Reward[])_input.ReadObjects(typeof(com.torvinex.pangolin.config.Reward), com.torvinex.pangolin.config.Reward.ReadAndCreate); break;
                    case 3: backupProfile = (com.torvinex.pangolin.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.UserProfileTO)); break;
                    default: _input.Skip(); break;
                }
            } else {
                switch ( _key ) {
                    case 9: {
                        _rwself = true;
                        _input.ReadObject(this);
                        _rwself = false;
                        break;
                    }
                    default: base.ReadKey(_key, _input); break;
                }
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( !_rwself ) {
                base.Write(_output);
                _rwself = true;
                _output.Write(9, this, true);
                _rwself = false;
            } else {
                // rewards starts as an empty array, so a fresh instance still passes that empty
                // array to Write here rather than skipping key 2.
                if ( this.rewards != null ) _output.Write( 2, (ProtoItem[])this.rewards);
                if ( this.backupProfile != null ) _output.Write(3, (ProtoItem)this.backupProfile, true);
            }
        }
    }

    /// <summary>
    /// Same two-level layout, using key 12. The nested eventId and missionId are left out when
    /// empty, whereas StartEventMissionReq always writes them.
    /// </summary>
    public class PersistedStartEventMission : BaseCommsPersistence {
        [DefaultValueAttribute("")]
        public String eventId = string.Empty;
        [DefaultValueAttribute("")]
        public String missionId = string.Empty;
        private bool _rwself;

        public PersistedStartEventMission() {}

        public PersistedStartEventMission(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            if ( _rwself ) {
                switch ( _key ) {
                    case 1: eventId = _input.ReadString(); break;
                    case 2: missionId = _input.ReadString(); break;
                    default: _input.Skip(); break;
                }
            } else {
                switch ( _key ) {
                    case 12: {
                        _rwself = true;
                        _input.ReadObject(this);
                        _rwself = false;
                        break;
                    }
                    default: base.ReadKey(_key, _input); break;
                }
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( !_rwself ) {
                base.Write(_output);
                _rwself = true;
                _output.Write(12, this, true);
                _rwself = false;
            } else {
                if ( !string.IsNullOrEmpty(this.eventId) ) _output.Write( 1, this.eventId );
                if ( !string.IsNullOrEmpty(this.missionId) ) _output.Write( 2, this.missionId );
            }
        }
    }

    /// <summary>
    /// The nested message under key 10 holds wantedTier, beingPromoted and profile. Each is written
    /// only when non-empty, true or non-null, so a false beingPromoted reads back as false from the
    /// initializer.
    /// </summary>
    public class PersistedUpdateLeagueRoom : BaseCommsPersistence {
        [DefaultValueAttribute("")]
        public String wantedTier = string.Empty;
        [DefaultValueAttribute(false)]
        public bool beingPromoted = false;
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.UserProfileTO profile = null;
        private bool _rwself;

        public PersistedUpdateLeagueRoom() {}

        public PersistedUpdateLeagueRoom(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            if ( _rwself ) {
                switch ( _key ) {
                    case 1: wantedTier = _input.ReadString(); break;
                    case 2: beingPromoted = _input.ReadBool(); break;
                    case 3: profile = (com.torvinex.pangolin.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.UserProfileTO)); break;
                    default: _input.Skip(); break;
                }
            } else {
                switch ( _key ) {
                    case 10: {
                        _rwself = true;
                        _input.ReadObject(this);
                        _rwself = false;
                        break;
                    }
                    default: base.ReadKey(_key, _input); break;
                }
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( !_rwself ) {
                base.Write(_output);
                _rwself = true;
                _output.Write(10, this, true);
                _rwself = false;
            } else {
                if ( !string.IsNullOrEmpty(this.wantedTier) ) _output.Write( 1, this.wantedTier );
                if ( this.beingPromoted ) _output.Write( 2, this.beingPromoted );
                if ( this.profile != null ) _output.Write(3, (ProtoItem)this.profile, true);
            }
        }
    }

    /// <summary>
    /// The nested message under key 8 holds only the profile at key 1. With a null profile, the
    /// nested message is still written but has no fields.
    /// </summary>
    public class PersistedUpdateProfileAudit : BaseCommsPersistence {
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.UserProfileTO profile = null;
        private bool _rwself;

        public PersistedUpdateProfileAudit() {}

        public PersistedUpdateProfileAudit(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            if ( _rwself ) {
                switch ( _key ) {
                    case 1: profile = (com.torvinex.pangolin.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.UserProfileTO)); break;
                    default: _input.Skip(); break;
                }
            } else {
                switch ( _key ) {
                    case 8: {
                        _rwself = true;
                        _input.ReadObject(this);
                        _rwself = false;
                        break;
                    }
                    default: base.ReadKey(_key, _input); break;
                }
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( !_rwself ) {
                base.Write(_output);
                _rwself = true;
                _output.Write(8, this, true);
                _rwself = false;
            } else {
                if ( this.profile != null ) _output.Write(1, (ProtoItem)this.profile, true);
            }
        }
    }

    /// <summary>
    /// Carries no fields. ReadKey skips every key and Write emits nothing, so a ping round-trips as
    /// an empty message.
    /// </summary>
    public class PingReq : raksha.ProtoItem {

        public PingReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
        }
    }

    /// <summary>
    /// Every field is optional. Strings are left out when empty, analyticsData when null and
    /// clientUtcTimeMs when 0, so a default header writes no keys.
    /// </summary>
    public class RequestHeader : raksha.ProtoItem {
        [DefaultValueAttribute("")]
        public String gameConfigVersion = string.Empty;
        [DefaultValueAttribute("")]
        public String langConfigVersion = string.Empty;
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.AnalyticsDataTO analyticsData = null;
        [DefaultValueAttribute(0L)]
        public long clientUtcTimeMs = 0;

        public RequestHeader() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: gameConfigVersion = _input.ReadString(); break;
                case 2: langConfigVersion = _input.ReadString(); break;
                case 3: analyticsData = (com.torvinex.pangolin.model.AnalyticsDataTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.AnalyticsDataTO)); break;
                // This field uses the Z variants on both sides, ReadLongZ here and WriteZ in
                // Write, unlike the plain ReadLong used elsewhere. Changing one side alone would
                // misread the value.
                case 4: clientUtcTimeMs = _input.ReadLongZ(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( !string.IsNullOrEmpty(this.gameConfigVersion) ) _output.Write( 1, this.gameConfigVersion );
            if ( !string.IsNullOrEmpty(this.langConfigVersion) ) _output.Write( 2, this.langConfigVersion );
            if ( this.analyticsData != null ) _output.Write(3, (ProtoItem)this.analyticsData, true);
            if ( this.clientUtcTimeMs != 0 ) _output.WriteZ( 4, this.clientUtcTimeMs );
        }
    }

    /// <summary>
    /// No fields. Every key is skipped when reading and nothing is written.
    /// </summary>
    public class ResponseHeader : raksha.ProtoItem {

        public ResponseHeader() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
        }
    }

    /// <summary>
    /// Both ids are written unconditionally, even when they are empty strings.
    /// </summary>
    public class StartEventMissionReq : raksha.ProtoItem {
        public String eventId = string.Empty;
        public String missionId = string.Empty;

        public StartEventMissionReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: eventId = _input.ReadString(); break;
                case 2: missionId = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, this.eventId );
            _output.Write( 2, this.missionId );
        }
    }

    /// <summary>
    /// No fields. Every key is skipped when reading and Write emits nothing.
    /// </summary>
    public class StartEventMissionResp : raksha.ProtoItem {

        public StartEventMissionResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
        }
    }

    /// <summary>
    /// eventId is always written under key 1, even when empty.
    /// </summary>
    public class StartEventReq : raksha.ProtoItem {
        public String eventId = string.Empty;

        public StartEventReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: eventId = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, this.eventId );
        }
    }

    /// <summary>
    /// result is always written as a uint, so a zero value still travels. Reading casts it back
    /// without a range check.
    /// </summary>
    public class StartEventResp : raksha.ProtoItem {
        public StartEventResult result;

        public StartEventResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: result = (StartEventResult)_input.ReadUint(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, (uint)this.result );
        }
    }

    /// <summary>
    /// storeType and inAppPurchaseChestId are always written, while shopItemId is optional and left
    /// out when null or empty. For example, an empty shopItemId writes keys 1 and 2 only, and the
    /// reader keeps string.Empty.
    /// </summary>
    public class StartPurchaseReq : raksha.ProtoItem {
        public com.torvinex.pangolin.model.StoreType storeType;
        public String inAppPurchaseChestId = string.Empty;
        [DefaultValueAttribute("")]
        public String shopItemId = string.Empty;

        public StartPurchaseReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: storeType = (com.torvinex.pangolin.model.StoreType)_input.ReadUint(); break;
                case 2: inAppPurchaseChestId = _input.ReadString(); break;
                case 3: shopItemId = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, (uint)this.storeType );
            _output.Write( 2, this.inAppPurchaseChestId );
            if ( !string.IsNullOrEmpty(this.shopItemId) ) _output.Write( 3, this.shopItemId );
        }
    }

    /// <summary>
    /// result is always written as a uint and cast back to StartPurchaseResult on read, with no
    /// range check.
    /// </summary>
    public class StartPurchaseResp : raksha.ProtoItem {
        public StartPurchaseResult result;

        public StartPurchaseResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: result = (StartPurchaseResult)_input.ReadUint(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, (uint)this.result );
        }
    }

    /// <summary>
    /// deviceCinta is always written, while language and clientVersion are written only when
    /// non-empty.
    /// </summary>
    public class SyncReq : raksha.ProtoItem {
        public String deviceCinta = string.Empty;
        [DefaultValueAttribute("")]
        public String language = string.Empty;
        [DefaultValueAttribute("")]
        public String clientVersion = string.Empty;

        public SyncReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: deviceCinta = _input.ReadString(); break;
                case 2: language = _input.ReadString(); break;
                case 3: clientVersion = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, this.deviceCinta );
            if ( !string.IsNullOrEmpty(this.language) ) _output.Write( 2, this.language );
            if ( !string.IsNullOrEmpty(this.clientVersion) ) _output.Write( 3, this.clientVersion );
        }
    }

    /// <summary>
    /// Every field is optional. Objects are left out when null, booleans when false and the rewards
    /// array when null. Because rewards starts as a non-null empty array, an instance with only
    /// isIAPBlocked set still writes key 3 along with key 10.
    /// </summary>
    public class SyncResp : raksha.ProtoItem {
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.UserProfileTO userProfile = null;
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.LeagueRoomTO leagueRoom = null;
        public com.torvinex.pangolin.config.Reward[] rewards = new com.torvinex.pangolin.config.Reward[0];
        [DefaultValueAttribute(false)]
        public bool restorePending = false;
        [DefaultValueAttribute(false)]
        public bool isDebug = false;
        [DefaultValueAttribute(null)]
        public com.torvinex.alliances.model.AllianceTO alliance = null;
        [DefaultValueAttribute(null)]
        public com.torvinex.alliances.model.AllianceTO requestedAlliance = null;
        [DefaultValueAttribute(null)]
        public com.torvinex.alliances.model.AllianceMemberTO allianceMember = null;
        [DefaultValueAttribute(false)]
        public bool isLegend = false;
        [DefaultValueAttribute(false)]
        public bool isIAPBlocked = false;

        public SyncResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: userProfile = (com.torvinex.pangolin.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.UserProfileTO)); break;
                case 2: leagueRoom = (com.torvinex.pangolin.model.LeagueRoomTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.LeagueRoomTO)); break;
                case 3: rewards = (com.torvinex.pangolin.config.Reward[])_input.ReadObjects(typeof(com.torvinex.pangolin.config.Reward), com.torvinex.pangolin.config.Reward.ReadAndCreate); break;
                case 4: restorePending = _input.ReadBool(); break;
                case 5: isDebug = _input.ReadBool(); break;
                // alliance and requestedAlliance share the AllianceTO type but sit under keys 6
                // and 7, so swapping those keys would swap the two values.
                case 6: alliance = (com.torvinex.alliances.model.AllianceTO)_input.ReadObject(typeof(com.torvinex.alliances.model.AllianceTO)); break;
                case 7: requestedAlliance = (com.torvinex.alliances.model.AllianceTO)_input.ReadObject(typeof(com.torvinex.alliances.model.AllianceTO)); break;
                case 8: allianceMember = (com.torvinex.alliances.model.AllianceMemberTO)_input.ReadObject(typeof(com.torvinex.alliances.model.AllianceMemberTO)); break;
                case 9: isLegend = _input.ReadBool(); break;
                case 10: isIAPBlocked = _input.ReadBool(); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( this.userProfile != null ) _output.Write(1, (ProtoItem)this.userProfile, true);
            if ( this.leagueRoom != null ) _output.Write(2, (ProtoItem)this.leagueRoom, true);
            if ( this.rewards != null ) _output.Write( 3, (ProtoItem[])this.rewards);
            if ( this.restorePending ) _output.Write( 4, this.restorePending );
            if ( this.isDebug ) _output.Write( 5, this.isDebug );
            if ( this.alliance != null ) _output.Write(6, (ProtoItem)this.alliance, true);
            if ( this.requestedAlliance != null ) _output.Write(7, (ProtoItem)this.requestedAlliance, true);
            if ( this.allianceMember != null ) _output.Write(8, (ProtoItem)this.allianceMember, true);
            if ( this.isLegend ) _output.Write( 9, this.isLegend );
            if ( this.isIAPBlocked ) _output.Write( 10, this.isIAPBlocked );
        }
    }

    /// <summary>
    /// tierId is always written under key 1, while profile is written only when non-null.
    /// </summary>
    public class UpdateLeagueRoomReq : raksha.ProtoItem {
        public String tierId = string.Empty;
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.UserProfileTO profile = null;

        public UpdateLeagueRoomReq() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: tierId = _input.ReadString(); break;
                case 2: profile = (com.torvinex.pangolin.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.UserProfileTO)); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            _output.Write( 1, this.tierId );
            if ( this.profile != null ) _output.Write(2, (ProtoItem)this.profile, true);
        }
    }

    /// <summary>
    /// leagueRoom is optional. Null is left out, and a reader without key 1 keeps null.
    /// </summary>
    public class UpdateLeagueRoomResp : raksha.ProtoItem {
        [DefaultValueAttribute(null)]
        public com.torvinex.pangolin.model.LeagueRoomTO leagueRoom = null;

        public UpdateLeagueRoomResp() {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch ( _key ) {
                case 1: leagueRoom = (com.torvinex.pangolin.model.LeagueRoomTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.LeagueRoomTO)); break;
                default: _input.Skip(); break;
            }
        }

        override public void Write(ProtoOutput _output) {
            if ( this.leagueRoom != null ) _output.Write(1, (ProtoItem)this.leagueRoom, true);
        }
    }

}
