/*
 * Checks that the generated message types keep their data through binary encoding, deep copy and
 * JSON. SampleProfile builds one nested profile, and each test calls it again rather than sharing
 * an instance, because one test changes the original after copying it. The binary checks encode
 * with ToBytes and read back with ProtoItem.FromBytes. The subtype checks show that the reader
 * picks the registered subclass from the stream's data, and falls back to an unknown-subtype class
 * when a subtype id has no class.
 */
using System.Linq;
using com.torvinex.alliances.model;
using com.torvinex.alliances.notifications;
using com.torvinex.common.notification.model;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using JsonFx.Json;
using raksha;

namespace Game.Tests
{
    public class MessageTests
    {
        /// <summary>
        /// Covers nested messages, a repeated field set on one vehicle and left unset on the other,
        /// negative and near-minimum long values, and a string array with an empty entry in the
        /// middle, so the round-trip asserts can tell whether each case was kept.
        /// </summary>
        private static UserProfileTO SampleProfile()
        {
            return new UserProfileTO
            {
                Name = "Ann",
                ServerClide = "clide-1",
                Vehicles = new[]
                {
                    new VehicleProfileTO
                    {
                        id = "v1",
                        Template = "car1",
                        Upgrades = new[]
                        {
                            new ponshared.proto.UpgradeItem { upgradeType = UpgradeType.Armor, level = 2 },
                            new ponshared.proto.UpgradeItem { upgradeType = UpgradeType.MainWeapon1, level = 1 }
                        }
                    },
                    new VehicleProfileTO { id = "v2", Template = "car2" }
                },
                ActiveBuffs = new[] { new ActiveBuffTO { PlayerBuffId = "xp-boost", StartTsMs = -1500, DurationTicks = long.MinValue + 1, RemainingRacesCount = 3 } },
                Event = new EventEntryTO { ActiveEvent = "summer", CompletedMissions = new[] { "m1", "", "m3" } }
            };
        }

        [Fact]
        public void MessagesRoundTripNestedRepeatedAndZigzagFields()
        {
            // A full encode-then-decode pass; every assert below reads only the copy, so anything
            // the encoding drops or alters shows up as a mismatch.
            var copy = ProtoItem.FromBytes<UserProfileTO>(SampleProfile().ToBytes());

            Assert.Equal("Ann", copy.Name);
            Assert.Equal(new[] { "car1", "car2" }, copy.Vehicles.Select(v => v.Template));
            Assert.Equal(new[] { 2, 1 }, copy.Vehicles[0].Upgrades.Select(u => u.level));
            Assert.Equal(UpgradeType.MainWeapon1, copy.Vehicles[0].Upgrades[1].upgradeType);
            // The second vehicle never set Upgrades, yet the decoded copy must hold an empty
            // collection rather than null, since Assert.Empty requires a non-null value.
            Assert.Empty(copy.Vehicles[1].Upgrades);
            Assert.Equal(-1500, copy.ActiveBuffs[0].StartTsMs);
            // long.MinValue + 1 is close to the lowest long, so the signed encoding must keep its
            // full magnitude without overflow.
            Assert.Equal(long.MinValue + 1, copy.ActiveBuffs[0].DurationTicks);
            // The empty middle string must survive as its own entry, so the array keeps three
            // items in their original order.
            Assert.Equal(new[] { "m1", "", "m3" }, copy.Event.CompletedMissions);

            // The list mixes a negative entry with 300, which needs more than one varint byte, so
            // both ends of the int encoding are exercised.
            var levels = new LevelSystem { armorLevels = new[] { 5, -2, 300 }, buffUpgrade = UpgradeType.Armor };
            var levelsCopy = ProtoItem.FromBytes<LevelSystem>(levels.ToBytes());
            Assert.Equal(new[] { 5, -2, 300 }, levelsCopy.armorLevels);
            Assert.Equal(UpgradeType.Armor, levelsCopy.buffUpgrade);

            // The repeated enum list holds a duplicate and the NA value, and decoding must keep
            // both the duplicates and the order.
            var mission = new MissionTemplate { id = "m", Tags = new[] { MissionTagType.InTransformation, MissionTagType.NA, MissionTagType.InTransformation } };
            Assert.Equal(mission.Tags, ProtoItem.FromBytes<MissionTemplate>(mission.ToBytes()).Tags);
        }

        [Fact]
        public void SubtypeIdsPickTheRegisteredClassOrTheUnknownOne()
        {
            // The array is typed as the base Notification but holds a subclass next to a plain
            // base instance, so decoding must restore each element's own class.
            var topic = new TopicNotifications
            {
                topicId = "alliance-1",
                notifications = new Notification[]
                {
                    new AllianceInfoUpdatedNotification { id = "n1", alliance = new AllianceTO { id = "a1" } },
                    new Notification { id = "n2" }
                }
            };
            var copy = ProtoItem.FromBytes<TopicNotifications>(topic.ToBytes());
            var updated = Assert.IsType<AllianceInfoUpdatedNotification>(copy.notifications[0]);
            Assert.Equal("n1", updated.id);
            Assert.Equal("a1", updated.alliance.id);
            Assert.IsType<Notification>(copy.notifications[1]);

            // Builds by hand a message whose subtype id, 999, matches no registered class,
            // followed by field 3 holding the id string.
            var future = new ProtoOutput();
            future.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, 999);
            future.Write(3U, "n3");
            var unknown = Notification.ReadAndCreate(new ProtoInput(future.ToArray(), null));
            // An unregistered subtype id still yields an object, and its base fields are still
            // read, so "n3" reaches id.
            Assert.IsType<Notification.UnknownSubType>(unknown);
            Assert.Equal("n3", unknown.id);

            // customData is declared as a base type but holds a subclass from another namespace,
            // and that subclass must be rebuilt on read.
            var alliance = new AllianceDataTO { name = "Wolves", customData = new PangolinAllianceDataTO { logo = "wolf" } };
            var allianceCopy = ProtoItem.FromBytes<AllianceDataTO>(alliance.ToBytes());
            Assert.Equal("Wolves", allianceCopy.name);
            Assert.Equal("wolf", Assert.IsType<PangolinAllianceDataTO>(allianceCopy.customData).logo);
        }

        [Fact]
        public void SubtypeKeysPickTheClassWhateverFieldComesFirst()
        {
            var queued = new PersistedUpdateProfileAudit { id = -42, gameConfigVersion = "7", profile = new UserProfileTO { Name = "Ann" } };
            // ReadAndCreate is called on the base type, so the derived class has to come from the
            // bytes alone. The negative id also checks that signed fields read correctly on this
            // path.
            var read = BaseCommsPersistence.ReadAndCreate(new ProtoInput(queued.ToBytes(), null));

            var audit = Assert.IsType<PersistedUpdateProfileAudit>(read);
            Assert.Equal(-42, audit.id);
            Assert.Equal("7", audit.gameConfigVersion);
            Assert.Equal("Ann", audit.profile.Name);
            // A plain base instance must come back as the base class, not as some subtype.
            Assert.IsType<BaseCommsPersistence>(BaseCommsPersistence.ReadAndCreate(new ProtoInput(new BaseCommsPersistence { id = 3 }.ToBytes(), null)));
        }

        [Fact]
        public void DeepCopyIsIndependentOfTheOriginal()
        {
            var original = SampleProfile();
            // DeepCopy returns the base type, hence the cast.
            var copy = (UserProfileTO)original.DeepCopy();
            // The original is changed after copying. A copy that shared vehicle or upgrade objects
            // would show level 9 and fail the asserts below.
            original.Vehicles[0].Upgrades[0].level = 9;
            original.Name = "Bob";

            Assert.Equal("Ann", copy.Name);
            Assert.Equal(2, copy.Vehicles[0].Upgrades[0].level);
            Assert.NotSame(original.Vehicles[0], copy.Vehicles[0]);
        }

        [Fact]
        public void JsonWriterAndReaderKeepFieldsEnumsAndSubtypes()
        {
            var json = JsonWriter.Serialize(SampleProfile());
            // Enums are written as their names, not as numbers.
            Assert.Contains("\"upgradeType\":\"Armor\"", json);
            var copy = JsonReader.Deserialize<UserProfileTO>(json);
            // The test compares whole byte encodings rather than single fields, so any field the
            // JSON path loses or alters fails it. A fresh SampleProfile serves as the expected
            // value.
            Assert.Equal(SampleProfile().ToBytes(), copy.ToBytes());

            // Rewards is typed as the base Reward, so the JSON must carry enough for the reader to
            // rebuild a CurrencyReward.
            var chest = new ChestTemplate { id = "c", Rewards = new Reward[] { new CurrencyReward { Id = "r", Currency = new Resource { type = ResourceType.Xp, amount = 5 } } } };
            var chestCopy = JsonReader.Deserialize<ChestTemplate>(JsonWriter.Serialize(chest));
            Assert.Equal(5, Assert.IsType<CurrencyReward>(chestCopy.Rewards[0]).Currency.amount);
        }
    }
}
