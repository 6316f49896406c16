/*
 * Exercises the player profile against the loaded game configuration. The constructor starts an
 * Engine on a fresh temporary directory, loads the game and language configs, and loads a profile
 * through PlayerProfileUtil, so every test begins as a new level-1 player. Tests call the garage,
 * resources, stats and missions directly, then check return codes, balances and the events heard
 * on the profile's EventBus. The last test saves through the same util and reads the file back
 * through a second one.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.sharedlang;
using JsonFx.Json;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public class ProfileTests
    {
        private readonly GameConfig config;
        private readonly PlayerProfileUtil util;
        private readonly PlayerProfile profile;

        public ProfileTests()
        {
            // The Engine is not stored. It is built before any config or profile load, and its new
            // temporary directory means Load finds no saved profile.
            new Engine(TempDir.Create(), Repo.Resources);
            // The config is kept for lookups by id, and for the flag requirement that one test
            // replaces in place.
            config = GameConfigHandler.Load().Data;
            LangConfigHandler.Load();
            util = new PlayerProfileUtil();
            profile = util.Load();
        }

        [Fact]
        public void NewPlayerOwnsTheFreeVehicle()
        {
            Assert.Equal("car1", profile.Garage.CurrentVehicle.Template);
            Assert.Single(profile.Garage.Vehicles);
            Assert.Equal(1, profile.Resources.Level);
        }

        [Fact]
        public void VehicleUnlockChecksRequirementsThenChargesOnce()
        {
            var car2 = config.GetPlayerVehicleDatabaseById("car2");
            var available = new List<VehicleTemplate>();
            profile.EventBus.AddListener<VehicleAvailableEvent>(e => available.Add(e.VehicleTemplate));

            // A level-1 player fails car2 on requirements. The next asserts show its one unmet
            // rule is a player level of 3.
            Assert.Equal(PlayerGarage.UnlockVehicleResult.Error_RequirementsNotMet, profile.Garage.UnlockVehicle(car2, OpTypes.Real));
            var unmet = Assert.IsType<VehicleUnlockRequirementPlayerLevel>(Assert.Single(profile.Garage.CheckVehicleUnlockValidation(car2)));
            Assert.Equal(3, unmet.level);

            // 250 xp passes the level check, so the failure moves on to cost. The balance is read
            // only after this call, because level-ups pay out SoftCurrency1.
            profile.Resources.Add(ResourceType.Xp, 250);
            int soft = profile.Resources.Get(ResourceType.SoftCurrency1);
            Assert.Equal(PlayerGarage.UnlockVehicleResult.Error_CantAffordUnlock, profile.Garage.UnlockVehicle(car2, OpTypes.Real));

            // Adding 500 - soft + 20 brings the balance to exactly 520. The 20 left at the end
            // shows the unlock costs 500.
            profile.Resources.Add(ResourceType.SoftCurrency1, 500 - soft + 20);
            // A Fake unlock reports Success but neither adds the vehicle nor charges for it.
            Assert.Equal(PlayerGarage.UnlockVehicleResult.Success, profile.Garage.UnlockVehicle(car2, OpTypes.Fake));
            Assert.Null(profile.Garage.GetVehicleTO(car2));
            Assert.Equal(520, profile.Resources.Get(ResourceType.SoftCurrency1));

            Assert.Equal(PlayerGarage.UnlockVehicleResult.Success, profile.Garage.UnlockVehicle(car2, OpTypes.Real));
            // The second Real unlock returns AlreadyOwned and charges nothing, so the balance
            // falls by 500 only once.
            Assert.Equal(PlayerGarage.UnlockVehicleResult.Error_AlreadyOwned, profile.Garage.UnlockVehicle(car2, OpTypes.Real));
            Assert.Equal(20, profile.Resources.Get(ResourceType.SoftCurrency1));
            Assert.NotNull(profile.Garage.GetVehicleTO(car2));
            // VehicleAvailableEvent was raised once, for the Real unlock only.
            Assert.Equal(new[] { car2 }, available);
        }

        [Fact]
        public void UpgradesUnlockThenLevelUpToTheirLimit()
        {
            var car1 = config.GetPlayerVehicleDatabaseById("car1");
            var owned = profile.Garage.GetVehicleTO(car1);
            var upgraded = new List<UpgradeType>();
            profile.Garage.OnVehicleUpgraded.AddListener((vehicle, type) => upgraded.Add(type));
            profile.Resources.Add(ResourceType.SoftCurrency1, 1000);

            // A level-up is refused until the upgrade slot has been bought.
            Assert.Equal(UpgradeState.NotUnlocked, profile.Garage.UpgradeVehicle(car1, UpgradeType.MainWeapon1, OpTypes.Real));
            Assert.Equal(UpgradeState.Purchased, profile.Garage.UnlockVehicleUpgrade(car1, UpgradeType.MainWeapon1, OpTypes.Real));
            Assert.Equal(UpgradeState.AlreadyUnlocked, profile.Garage.UnlockVehicleUpgrade(car1, UpgradeType.MainWeapon1, OpTypes.Real));
            Assert.Equal(UpgradeState.Purchased, profile.Garage.UpgradeVehicle(car1, UpgradeType.MainWeapon1, OpTypes.Real));
            // MainWeapon1 on car1 tops out after one level.
            Assert.Equal(UpgradeState.MaxLevel, profile.Garage.UpgradeVehicle(car1, UpgradeType.MainWeapon1, OpTypes.Real));

            Assert.Equal(1, profile.Garage.GetUpgradeLevel(owned, UpgradeType.MainWeapon1));
            // The two purchases cost 150 and 300, leaving 550. The refused and already-unlocked
            // calls cost nothing.
            Assert.Equal(1000 - 150 - 300, profile.Resources.Get(ResourceType.SoftCurrency1));
            // The upgrade listener hears MainWeapon1 just once across both purchases.
            Assert.Equal(new[] { UpgradeType.MainWeapon1 }, upgraded);
            // car1 has no SideWeapon1 slot at all.
            Assert.Equal(UpgradeState.NotAvailable, profile.Garage.UnlockVehicleUpgrade(car1, UpgradeType.SideWeapon1, OpTypes.Real));
        }

        [Fact]
        public void ExperienceCrossingTwoLevelsLevelsUpOnceWithBothRewards()
        {
            var levelUps = new List<LevelUpEvent>();
            profile.EventBus.AddListener<LevelUpEvent>(levelUps.Add);

            // 300 xp carries a level-1 player straight to level 3. That raises one LevelUpEvent
            // covering both levels, and both rewards (100 and 200) are still paid.
            profile.Resources.Add(ResourceType.Xp, 300);

            var levelUp = Assert.Single(levelUps);
            Assert.Equal(1, levelUp.OldLevel);
            Assert.Equal(3, levelUp.NewLevel);
            Assert.Equal(3, profile.Resources.Level);
            Assert.Equal(100 + 200, profile.Resources.Get(ResourceType.SoftCurrency1));
            // The Level stat reads 2 after going from 1 to 3, so it counts level-ups rather than
            // the level itself.
            Assert.Equal(2, profile.Stats.Get(StatType.Level, StatScopeType.Global));
            Assert.Equal(500, profile.Resources.NextLevel.XpRequired);
        }

        [Fact]
        public void StatsCountPerScopeAndDecideConditions()
        {
            var atLeastTwo = new StatCondition { Stat = StatType.BossesKilled, Equality = EqualityType.GreaterThanOrEqual, Amount = 2 };
            profile.Stats.Add(StatType.BossesKilled, 1);
            // One kill is below the bound of 2.
            Assert.False(profile.Stats.CheckCondition(atLeastTwo));

            // While the Race scope is on, an Add counts in Race as well as Global. After
            // RemoveScope only Global counts, giving Global 3 and Race 1.
            profile.Stats.AddScope(StatScopeType.Race);
            profile.Stats.Add(StatType.BossesKilled, 1);
            profile.Stats.RemoveScope(StatScopeType.Race);
            profile.Stats.Add(StatType.BossesKilled, 1);

            Assert.Equal(3, profile.Stats.Get(StatType.BossesKilled, StatScopeType.Global));
            Assert.Equal(1, profile.Stats.Get(StatType.BossesKilled, StatScopeType.Race));
            // A condition with no Scope is checked against Global: 3 >= 2.
            Assert.True(profile.Stats.CheckCondition(atLeastTwo));
            // Race holds 1, and 1 > 1 is false.
            Assert.False(profile.Stats.CheckCondition(new StatCondition { Stat = StatType.BossesKilled, Scope = StatScopeType.Race, Equality = EqualityType.GreaterThan, Amount = 1 }));

            // The shared config instance is edited so that Crews now depends on the Level stat
            // being at least 1. That stat is 0 for a new player, and 100 xp gives one level-up.
            config.FeatureFlagDatabase.First(f => f.id == "Crews").requirement = new StatRequirement
            {
                StatCondition = new StatCondition { Stat = StatType.Level, Equality = EqualityType.GreaterThanOrEqual, Amount = 1 }
            };
            Assert.False(FeatureFlags.Crews);
            profile.Resources.Add(ResourceType.Xp, 100);
            Assert.True(FeatureFlags.Crews);
        }

        [Fact]
        public void MissionsCountTheirStatOnlyWhileTheirTagsAreOn()
        {
            var pickups = profile.Missions.GetActiveMission("collect-pickups");
            var transformed = profile.Missions.GetActiveMission("transformed-kills");

            profile.Stats.Add(StatType.VehiclesCollided, 5);
            profile.Stats.AddTag(MissionTagType.InTransformation);
            profile.Stats.Add(StatType.VehiclesCollided, 4);
            // Only the 4 collisions made while InTransformation was on count toward
            // transformed-kills; the first 5 do not. The 10 pickups finish collect-pickups.
            profile.Stats.Add(StatType.PickupsCollected, 10);

            Assert.True(pickups.Entry.Complete);
            Assert.False(transformed.Entry.Complete);
            profile.Stats.Add(StatType.VehiclesCollided, 1);
            Assert.True(transformed.Entry.Complete);
            // Completed missions remain in ActiveMissions.
            Assert.Equal(2, profile.Missions.ActiveMissions.Count);
        }

        [Fact]
        public void SavedProfileLoadsBackTheSame()
        {
            profile.SetNameAndProfileImage("Ann", "Icons/Fox");
            profile.Resources.Add(ResourceType.Xp, 120);
            profile.Resources.Add(ResourceType.PremiumCurrency, 7);
            profile.Stats.Add(StatType.HighScore, 4200);
            profile.Garage.UnlockVehicleUpgrade(config.GetPlayerVehicleDatabaseById("car1"), UpgradeType.Armor, OpTypes.Real);
            // The post-load checks run before saving, so the saved state matches what a load would
            // leave.
            profile.PostLoadProfileChecks();
            util.Save();

            // A new util reads the file on its own, not the in-memory profile.
            var loaded = new PlayerProfileUtil().Load();

            Assert.Equal(Comparable(profile), Comparable(loaded));
            Assert.Equal("Ann", loaded.Name);
            // 120 xp is enough for level 2.
            Assert.Equal(2, loaded.Resources.Level);
            // Loading moves the saved last login into PreviousLoginTime, with 1 ms of tolerance.
            Assert.Equal(profile.Stats.LastLoginTime, loaded.Stats.PreviousLoginTime, System.TimeSpan.FromMilliseconds(1));
        }

        /// <summary>
        /// The profile is turned to its TO and serialized to JSON with both login times zeroed.
        /// Loading changes those times, so everything else must match exactly.
        /// </summary>
        private static string Comparable(PlayerProfile p)
        {
            var to = p.ToTO();
            to.PreviousLoginMs = to.LastLoginMs = 0;
            return JsonWriter.Serialize(to);
        }
    }
}
