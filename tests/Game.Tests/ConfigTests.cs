/*
 * Loads the bundled game config and language data straight from the repository's Resources folder
 * in the constructor. The tests then check several things: links between config records resolve to
 * objects; translations fall back across languages; every alliance message key has text in each
 * language; and the binary form keeps subtypes and whole object graphs. Loading happens per
 * instance, so each test starts from a fresh load.
 */
using System.Linq;
using com.torvinex.alliances.rpc;
using com.torvinex.pangolin.config;
using com.torvinex.sharedlang;
using JsonFx.Json;
using raksha;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public class ConfigTests
    {
        private readonly GameConfig config;

        public ConfigTests()
        {
            // The engine is created before either load and is not kept; unlike the App tests, no
            // copy of the resources is made.
            new Engine(TempDir.Create(), Repo.Resources);
            config = GameConfigHandler.Load().Data;
            LangConfigHandler.Load();
        }

        [Fact]
        public void BundledConfigLoadsWithItsLinksResolved()
        {
            var city = config.GetZoneDatabaseById("city");
            // Chunk prefabs must come back in their configured order.
            Assert.Equal(new[] { "Road/Straight", "Road/Bend" }, city.chunks.Select(c => c.prefab));
            Assert.Equal("bandit", city.Fauna.Enemies[0].id);
            Assert.Equal(500, GameConfigHandler.Instance.GetLeagueRoom(1).BossVehicle.health);
            Assert.Equal("bullet", config.GetPlayerVehicleDatabaseById("car1").weaponSystem.weaponHardpoints[0].weaponProgression.weaponLevels[0].weapon.projectile.id);
            Assert.Equal("invulnerable", GameConfigHandler.Instance.GlobalConfig.ContinueBuff.id);
            // Only the currency rewards of daily-chest are taken, and their amounts must be 250
            // then 5, in that order.
            Assert.Equal(new[] { 250, 5 }, config.GetChestDatabaseById("daily-chest").GetRewards().OfType<CurrencyReward>().Select(r => r.Currency.amount));
            Assert.True(FeatureFlags.Crews);
            Assert.True(FeatureFlags.Transformations);
        }

        [Fact]
        public void TranslationsFollowTheLanguageWithFallbacks()
        {
            Assert.Equal("Street Racer", Lang.Tran("vehicle-car1-name"));
            // The "Number" placeholder is filled with "20", giving "20pts" in English and, after
            // switching to German, "20 Pkt.".
            Assert.Equal("20pts", Lang.Tran("number-points", "Number", "20", "[Number]"));
            DeviceSettings.SetLanguage("de");
            Assert.Equal("20 Pkt.", Lang.Tran("number-points", "Number", "20", "[Number]"));
            // This text has no German version, so the English one is returned, and HasTran reports
            // false for it.
            Assert.Equal("The Warlord", Lang.Tran("vehicle-boss1-name"));
            Assert.False(Lang.HasTran(LangConfigHandler.Instance.Data.GetTranslationById("vehicle-boss1-name")));
            // An unknown key returns the fallback text passed in.
            Assert.Equal("Later", Lang.Tran("no-such-text", "Later"));
        }

        [Fact]
        public void TheAllianceMessagesShownByTheirKeysHaveATextInEachLanguage()
        {
            var lang = LangConfigHandler.Instance.Data;
            // Every join result except Joined and WaitingApproval needs a key made of
            // "alliance-join-" plus the member's name.
            var joinResults = System.Enum.GetValues<JoinAllianceResult>().Except(new[] { JoinAllianceResult.Joined, JoinAllianceResult.WaitingApproval });
            foreach (var key in new[] { "alliance-offline-message", "alliance-cantafford" }.Concat(joinResults.Select(r => "alliance-join-" + r)))
            {
                var translation = lang.GetTranslationById(key);
                foreach (var language in lang.languages)
                {
                    // A missing key or a missing language text fails with a message naming both.
                    Assert.True(translation != null && translation.GetText(language.id) != null, key + " has no " + language.id + " text");
                }
            }
        }

        [Fact]
        public void PolymorphicRewardsAndRequirementsReadBackAsTheirSubtypes()
        {
            var chest = new ChestTemplate
            {
                id = "c",
                Rewards = new Reward[]
                {
                    new CurrencyReward { Id = "coins", Currency = new Resource { type = ResourceType.SoftCurrency1, amount = 7 } },
                    new SkinReward { Id = "skin", Skin_id = "gold" },
                    new Reward { Id = "plain" }
                }
            };
            // Rewards are serialized as an array of the base Reward type; reading them back must
            // restore each subtype.
            var chestCopy = ProtoItem.FromBytes<ChestTemplate>(chest.ToBytes());
            Assert.Equal(7, Assert.IsType<CurrencyReward>(chestCopy.Rewards[0]).Currency.amount);
            Assert.Equal("gold", Assert.IsType<SkinReward>(chestCopy.Rewards[1]).Skin_id);
            // IsType checks the exact type, so the plain entry must come back as Reward itself,
            // not as a subtype.
            Assert.Equal("plain", Assert.IsType<Reward>(chestCopy.Rewards[2]).Id);

            var flag = new FeatureFlag
            {
                id = "f",
                requirement = new StatRequirement { id = "r", StatCondition = new StatCondition { Stat = StatType.Level, Equality = EqualityType.GreaterThan, Amount = 4 } }
            };
            var flagCopy = ProtoItem.FromBytes<FeatureFlag>(flag.ToBytes());
            var requirement = Assert.IsType<StatRequirement>(flagCopy.requirement);
            Assert.Equal("r", requirement.id);
            Assert.Equal(EqualityType.GreaterThan, requirement.StatCondition.Equality);
        }

        [Fact]
        public void LoadedConfigRoundTripsThroughItsBinaryForm()
        {
            // Comparing the JSON text of the original and the copy catches any field the binary
            // round trip drops or changes anywhere in the graph.
            var copy = ProtoInput.FromBytes<GameConfig>(config.ToBytes(), null);
            Assert.Equal(JsonWriter.Serialize(config), JsonWriter.Serialize(copy));
        }
    }
}
