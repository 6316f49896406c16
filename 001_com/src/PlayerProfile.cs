using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// The player: name and picture, league standing, resources, stats, vehicles and drones with their
/// upgrades, missions, event, ads, skins, race boosts, buffs and shop. Changes mark it dirty, and a
/// dirty profile is saved (see PlayerProfileUtil). Its saved and sent form is a UserProfileTO.
/// </summary>
public class PlayerProfile
{
    private bool dirty;
    private ponshared.proto.UpgradeItem[] upgrades = new ponshared.proto.UpgradeItem[0];
    private readonly HashSet<string> completedTutorials = new HashSet<string>();
    private readonly HashSet<string> startedTutorials = new HashSet<string>();

    public PlayerProfile(EventBus eventBus)
    {
        EventBus = eventBus;
        Resources = new PlayerResources(this);
        Stats = new PlayerStats(this);
        Garage = new PlayerGarage(this);
        Missions = new PlayerMissions(this);
        Events = new PlayerEvents();
        Videos = new PlayerAds(this);
        Skins = new PlayerSkins();
        RaceBoosts = new PlayerRaceBoosts(this);
        Buffs = new PlayerBuffs();
        Shop = new PlayerShop(this);
        Alliance = new PlayerAlliance(this);
        Name = string.Empty;
        ProfileImage = string.Empty;
        ServerClide = string.Empty;
        LocalClide = "local-" + Guid.NewGuid().ToString("N");
        LeagueTier = 1;
    }

    public EventBus EventBus { get; private set; }
    public PlayerResources Resources { get; private set; }
    public PlayerStats Stats { get; private set; }
    public PlayerGarage Garage { get; private set; }
    public PlayerMissions Missions { get; private set; }
    public PlayerEvents Events { get; private set; }
    public PlayerAds Videos { get; private set; }
    public PlayerSkins Skins { get; private set; }
    public PlayerRaceBoosts RaceBoosts { get; private set; }
    public PlayerBuffs Buffs { get; private set; }
    public PlayerShop Shop { get; private set; }
    public PlayerAlliance Alliance { get; private set; }

    public string Name { get; private set; }
    public string ProfileImage { get; private set; }
    public bool RequireNewName { get; set; }

    /// <summary>The player's id on the server; empty until the server gave one.</summary>
    public string ServerClide { get; set; }

    /// <summary>The id this device made for the player, used until the server gives one.</summary>
    public string LocalClide { get; private set; }

    public int LeagueTier { get; private set; }
    public int LeaguePosition { get; set; }
    public bool LeagueBossKilled { get; set; }

    /// <summary>When the profile was last synced with the server (device time).</summary>
    public DateTime LastSyncTime { get; private set; }

    public bool IsDirty
    {
        get { return dirty; }
    }

    /// <summary>A send to the server was asked for without waiting (read by the network).</summary>
    public bool SendRequested { get; set; }

    public string GetServerOrLocalClide()
    {
        return string.IsNullOrEmpty(ServerClide) ? LocalClide : ServerClide;
    }

    public void SetNameAndProfileImage(string name, string profileImage)
    {
        Name = name ?? string.Empty;
        ProfileImage = profileImage ?? string.Empty;
        MarkDirty();
        EventBus.Fire(new PlayerDetailsChangedEvent { PlayerProfile = this });
    }

    public void RecordSyncTime(DateTime time)
    {
        LastSyncTime = time;
    }

    /// <summary>The player is promoted into the league tier; the league boss is to be beaten again.</summary>
    public void LeaguePromotion(int tier)
    {
        LeagueTier = tier;
        LeagueBossKilled = false;
        MarkDirty();
        EventBus.Fire(new LeaguePromotionEvent { League = tier });
    }

    /// <summary>A race ended with this score: it becomes the high score (the player's league score) when higher.</summary>
    public void UpdateScoreStats(long score)
    {
        long highScore = Stats.Get(StatType.HighScore, StatScopeType.Global);
        if (score > highScore)
        {
            Stats.Add(StatType.HighScore, score - highScore);
            MarkDirty();
        }
    }

    public void MarkDirty()
    {
        MarkDirty(false, false);
    }

    /// <summary>
    /// The profile has changed and is to be saved; saveNow saves it at once, sendNow asks for it to
    /// be sent to the server without waiting.
    /// </summary>
    public void MarkDirty(bool saveNow, bool sendNow)
    {
        dirty = true;
        if (sendNow)
        {
            SendRequested = true;
        }
        if (saveNow && PlayerProfileUtil.Current != null && PlayerProfileUtil.Current.Profile == this)
        {
            PlayerProfileUtil.Current.Save();
        }
    }

    internal void ClearDirty()
    {
        dirty = false;
    }

    /// <summary>The level of one of the player's own upgrades; a locked one counts as level 0 (its first level's effects).</summary>
    public int GetUpgradeLevel(UpgradeType type)
    {
        return System.Math.Max(PlayerGarage.LevelOf(upgrades, type), 0);
    }

    public bool IsUpgradeUnlocked(UpgradeType type)
    {
        return PlayerGarage.LevelOf(upgrades, type) >= 0;
    }

    /// <summary>Unlocks one of the player's own upgrades (of the set) at level 0.</summary>
    public UpgradeState UnlockUpgrade(PlayerUpgrades set, UpgradeType type, OpTypes op)
    {
        return Garage.Unlock(set == null ? null : set.upgradeOptions, ref upgrades, type, op);
    }

    public UpgradeState Upgrade(PlayerUpgrades set, UpgradeType type, OpTypes op)
    {
        return Garage.Upgrade(set == null ? null : set.upgradeOptions, upgrades, type, op);
    }

    /// <summary>The unmet requirements of one of the player's own upgrades (of the set).</summary>
    public List<object> CheckUnlockValidation(PlayerUpgrades set, UpgradeType type)
    {
        var option = PlayerGarage.OptionOf(set == null ? null : set.upgradeOptions, type);
        return option == null ? new List<object>()
            : Garage.CheckRequirements(option.requireOtherVehicle, option.requirePlayerLevel, option.requireStat);
    }

    /// <summary>Grants a resource reward and shows its effect.</summary>
    public void ProcessReward(RewardEffects effects, RewardEffects.RewardEffectParameters parameters)
    {
        Resources.Add(parameters.Type, parameters.Amount);
        MarkDirty();
        if (effects != null)
        {
            effects.Play(parameters);
        }
    }

    /// <summary>Grants the rewards: currencies (scaled by level where the reward says so), boosts, drones and paints.</summary>
    public void GrantRewards(Reward[] rewards)
    {
        foreach (var reward in rewards)
        {
            var currency = reward as CurrencyReward;
            var drone = reward as DroneReward;
            var buff = reward as PlayerBuffReward;
            var skin = reward as SkinReward;
            if (currency != null && currency.Currency != null)
            {
                Resources.Add(currency.Currency.type, RewardUtil.GetModifiedRewardAmountAtCurrentLevel(currency));
            }
            if (buff != null && buff.PlayerBuff != null)
            {
                Buffs.Add(buff.PlayerBuff);
            }
            if (drone != null && drone.Drone != null && Garage.GetDroneTO(drone.Drone) == null)
            {
                Garage.AddDrone(drone.Drone);
            }
            if (skin != null && skin.Skin != null && Skins.Add(skin.Skin.id))
            {
                EventBus.Fire(new SkinUnlockedEvent());
            }
        }
        MarkDirty();
    }

    /// <summary>Whether giving the rewards would change anything for the player.</summary>
    public bool WouldHaveAnyEffect(Reward[] rewards)
    {
        if (rewards == null)
        {
            return false;
        }
        foreach (var reward in rewards)
        {
            var currency = reward as CurrencyReward;
            var drone = reward as DroneReward;
            var buff = reward as PlayerBuffReward;
            var skin = reward as SkinReward;
            if ((currency != null && currency.Currency != null && currency.Currency.amount != 0)
                || (drone != null && drone.Drone != null)
                || (buff != null && buff.PlayerBuff != null)
                || (skin != null && skin.Skin != null && !Skins.Owns(skin.Skin.id))
                || reward is SubscriptionReward)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the first onboarding flow the player has not had and whose conditions hold: each of its
    /// phases is fired in turn, a checkpoint phase with Save set. A started flow is not started again
    /// while the game runs; it is had once a checkpoint phase of it is passed (CompleteTutorial).
    /// </summary>
    public void CheckTutorials()
    {
        foreach (var flow in GameConfigHandler.Instance.Data.OnboardingFlows)
        {
            if (flow == null || completedTutorials.Contains(flow.id) || startedTutorials.Contains(flow.id) || !flow.conditions.All(Stats.CheckCondition))
            {
                continue;
            }
            startedTutorials.Add(flow.id);
            foreach (var phase in flow.tutorialPhases)
            {
                EventBus.Fire(new TutorialPhaseEvent { OnboardingFlowTemplate = flow, TutorialPhaseTemplate = phase, Save = phase.IsCheckpoint });
            }
            return;
        }
    }

    /// <summary>A checkpoint phase of the flow was passed: the player has had the flow.</summary>
    public void CompleteTutorial(OnboardingFlowTemplate flow)
    {
        completedTutorials.Add(flow.id);
        MarkDirty();
    }

    /// <summary>
    /// Brings a loaded profile up to date with the config: the vehicles that cost nothing are owned
    /// once their requirements are met (a transformation, while that feature is on, is then unlocked:
    /// counted and announced), the current vehicle is one of them, missions and the shop are
    /// refreshed, ads checked.
    /// </summary>
    public void PostLoadProfileChecks()
    {
        var transformations = FeatureFlags.Transformations ? GameConfigHandler.Instance.Data.TransformationVehicleDatabase : new VehicleTemplate[0];
        foreach (var vehicle in GameConfigHandler.Instance.Data.PlayerVehicleDatabase.Concat(transformations))
        {
            if (vehicle != null && vehicle.unlockCost == null && Garage.GetVehicleTO(vehicle) == null
                && Garage.CheckVehicleUnlockValidation(vehicle).Count == 0)
            {
                Garage.AddVehicle(vehicle);
                MarkDirty();
                if (transformations.Contains(vehicle))
                {
                    Stats.Add(StatType.TransformationsUnlocked, 1);
                    EventBus.Fire(new VehicleAvailableEvent { VehicleTemplate = vehicle });
                }
            }
        }
        Missions.Refresh();
        Shop.RefreshShop();
        Videos.CheckAllEventDurations();
    }

    public UserProfileTO ToTO()
    {
        var to = new UserProfileTO
        {
            Name = Name,
            ServerClide = ServerClide,
            LocalClide = LocalClide,
            ProfileImage = ProfileImage,
            RequireNewName = RequireNewName,
            Resources = Resources.Save(),
            Upgrades = upgrades.ToArray(),
            LeagueTier = LeagueTier,
            LeagueBossKilled = LeagueBossKilled,
            CompletedTutorials = completedTutorials.ToArray()
        };
        Garage.Save(to);
        Stats.Save(to);
        Missions.Save(to);
        Events.Save(to);
        Videos.Save(to);
        Skins.Save(to);
        RaceBoosts.Save(to);
        Buffs.Save(to);
        return to;
    }

    /// <summary>A profile from its saved or received form.</summary>
    public static PlayerProfile FromTO(UserProfileTO to, EventBus eventBus)
    {
        var profile = new PlayerProfile(eventBus)
        {
            Name = to.Name,
            ServerClide = to.ServerClide,
            ProfileImage = to.ProfileImage,
            RequireNewName = to.RequireNewName,
            LeagueTier = to.LeagueTier,
            LeagueBossKilled = to.LeagueBossKilled
        };
        if (!string.IsNullOrEmpty(to.LocalClide))
        {
            profile.LocalClide = to.LocalClide;
        }
        profile.upgrades = to.Upgrades.Where(u => u != null).ToArray();
        profile.completedTutorials.UnionWith(to.CompletedTutorials);
        profile.Stats.Load(to);
        profile.Resources.Load(to.Resources);
        profile.Garage.Load(to);
        profile.Missions.Load(to);
        profile.Events.Load(to);
        profile.Videos.Load(to);
        profile.Skins.Load(to);
        profile.RaceBoosts.Load(to);
        profile.Buffs.Load(to);
        return profile;
    }
}
