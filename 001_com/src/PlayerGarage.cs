/*
 * Keeps the player's owned vehicles and drones, the current vehicle and each one's upgrade array,
 * and answers or performs unlocks and upgrades against the shared profile's resources, stats and
 * event bus. Every unlock or upgrade runs its checks in a fixed order and returns the first
 * failure it meets; only OpTypes.Real then spends, changes state and marks the profile dirty. The
 * static helpers LevelOf, OptionOf and CostOf, and the Unlock and Upgrade methods, also serve the
 * profile's own upgrade array. Load fills the lists from a UserProfileTO and Save writes them
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// The vehicles and drones the player owns, the current vehicle, and their upgrades. Unlocking and
/// upgrading check requirements and cost: OpTypes.Real charges the cost and applies the change,
/// OpTypes.Fake only answers whether it would succeed. An upgrade is unlocked at level 0 for its
/// unlock cost once its requirements are met, and then raised one level at a time, each level for
/// its own cost, up to its maximum; a locked upgrade has level -1.
/// </summary>
public class PlayerGarage
{
    public enum UnlockVehicleResult
    {
        Success,
        Error_CantAffordUnlock,
        Error_RequirementsNotMet,
        Error_AlreadyOwned
    }

    public enum UnlockDroneResult
    {
        Success,
        Error_CantAffordUnlock,
        Error_RequirementsNotMet,
        Error_AlreadyOwned
    }

    /// <summary>
    /// Shared owner: supplies Resources, Stats and EventBus, and receives MarkDirty after every
    /// real change.
    /// </summary>
    private readonly PlayerProfile profile;

    /// <summary>
    /// The list references never change; Load clears and refills them in place, so code holding
    /// these lists keeps seeing current contents.
    /// </summary>
    public readonly List<VehicleProfileTO> Vehicles = new List<VehicleProfileTO>();
    public readonly List<DroneProfileTO> Drones = new List<DroneProfileTO>();

    /// <summary>A vehicle upgrade was unlocked.</summary>
    public readonly Command<VehicleTemplate, UpgradeType> OnVehicleUpgradeUnlocked = new Command<VehicleTemplate, UpgradeType>();

    /// <summary>A vehicle upgrade went up a level.</summary>
    public readonly Command<VehicleTemplate, UpgradeType> OnVehicleUpgraded = new Command<VehicleTemplate, UpgradeType>();

    public PlayerGarage(PlayerProfile profile)
    {
        this.profile = profile;
    }

    /// <summary>
    /// Set by SetCurrentVehicle, by AddVehicle when nothing is current yet, and by Load.
    /// </summary>
    public VehicleProfileTO CurrentVehicle { get; private set; }

    /// <summary>The owned vehicle of the template, or null.</summary>
    public VehicleProfileTO GetVehicleTO(VehicleTemplate template)
    {
        // Owned entries are matched by template id. A null template gives null instead of
        // throwing.
        return template == null ? null : Vehicles.Find(v => v.Template == template.id);
    }

    public DroneProfileTO GetDroneTO(DroneTemplate template)
    {
        return template == null ? null : Drones.Find(d => d.Template == template.id);
    }

    /// <summary>
    /// The vehicle must already be an entry of Vehicles. With OpTypes.Fake this only reports
    /// whether the switch would be accepted.
    /// </summary>
    public bool SetCurrentVehicle(VehicleProfileTO vehicle, OpTypes op)
    {
        if (vehicle == null || !Vehicles.Contains(vehicle))
        {
            return false;
        }
        if (op == OpTypes.Real)
        {
            CurrentVehicle = vehicle;
            profile.MarkDirty();
        }
        return true;
    }

    /// <summary>The vehicle's unmet requirements: the other vehicle, player level or stat it needs.</summary>
    public List<object> CheckVehicleUnlockValidation(VehicleTemplate vehicle)
    {
        return CheckRequirements(vehicle.requireOtherVehicle, vehicle.requirePlayerLevel, vehicle.requireStat);
    }

    public List<object> CheckDroneUnlockValidation(DroneTemplate drone)
    {
        return CheckRequirements(drone.requireOtherVehicle, drone.requirePlayerLevel, drone.requireStat);
    }

    /// <summary>
    /// Each requirement is checked only when it is given, so null arguments count as met. The unmet
    /// requirement objects themselves are returned so callers can show them, and an empty list
    /// means all are met. For example, a playerLevel of 5 with the player at level 3 puts
    /// playerLevel in the list.
    /// </summary>
    internal List<object> CheckRequirements(VehicleUnlockRequirementOtherVehicle otherVehicle, VehicleUnlockRequirementPlayerLevel playerLevel, VehicleUnlockRequirementStat stat)
    {
        var unmet = new List<object>();
        if (otherVehicle != null && otherVehicle.vehicle != null && GetVehicleTO(otherVehicle.vehicle) == null)
        {
            unmet.Add(otherVehicle);
        }
        if (playerLevel != null && profile.Resources.Level < playerLevel.level)
        {
            unmet.Add(playerLevel);
        }
        // StatType.None means no stat is required. The stat is compared in the Global scope only.
        if (stat != null && stat.stat != StatType.None && profile.Stats.Get(stat.stat, StatScopeType.Global) < stat.value)
        {
            unmet.Add(stat);
        }
        return unmet;
    }

    /// <summary>
    /// The checks run in this order: ownership, then requirements, then cost. An owned vehicle
    /// therefore reports Error_AlreadyOwned even when the player could not afford it.
    /// </summary>
    public UnlockVehicleResult UnlockVehicle(VehicleTemplate vehicle, OpTypes op)
    {
        if (GetVehicleTO(vehicle) != null)
        {
            return UnlockVehicleResult.Error_AlreadyOwned;
        }
        if (CheckVehicleUnlockValidation(vehicle).Count > 0)
        {
            return UnlockVehicleResult.Error_RequirementsNotMet;
        }
        if (!profile.Resources.CanAfford(vehicle.unlockCost))
        {
            return UnlockVehicleResult.Error_CantAffordUnlock;
        }
        if (op == OpTypes.Real)
        {
            profile.Resources.Spend(vehicle.unlockCost);
            AddVehicle(vehicle);
            profile.MarkDirty();
            // Only a real unlock announces the vehicle. Drones get their announcement inside
            // AddDrone instead.
            profile.EventBus.Fire(new VehicleAvailableEvent { VehicleTemplate = vehicle });
        }
        return UnlockVehicleResult.Success;
    }

    public UnlockDroneResult UnlockDrone(DroneTemplate drone, OpTypes op)
    {
        if (GetDroneTO(drone) != null)
        {
            return UnlockDroneResult.Error_AlreadyOwned;
        }
        if (CheckDroneUnlockValidation(drone).Count > 0)
        {
            return UnlockDroneResult.Error_RequirementsNotMet;
        }
        if (!profile.Resources.CanAfford(drone.unlock_cost))
        {
            return UnlockDroneResult.Error_CantAffordUnlock;
        }
        if (op == OpTypes.Real)
        {
            profile.Resources.Spend(drone.unlock_cost);
            AddDrone(drone);
            profile.MarkDirty();
        }
        return UnlockDroneResult.Success;
    }

    /// <summary>
    /// Neither checks for duplicates nor charges, and does not mark the profile dirty; callers
    /// check ownership first and mark dirty themselves. The first vehicle added becomes current
    /// when none is.
    /// </summary>
    internal VehicleProfileTO AddVehicle(VehicleTemplate vehicle)
    {
        var owned = new VehicleProfileTO { id = vehicle.id, Template = vehicle.id };
        Vehicles.Add(owned);
        if (CurrentVehicle == null)
        {
            CurrentVehicle = owned;
        }
        return owned;
    }

    /// <summary>
    /// The DronesUnlocked stat and the DroneUnlockedEvent are applied here, so both a paid unlock
    /// and a drone granted as a reward get them. Marking dirty is left to the caller.
    /// </summary>
    internal void AddDrone(DroneTemplate drone)
    {
        Drones.Add(new DroneProfileTO { id = drone.id, Template = drone.id });
        profile.Stats.Add(StatType.DronesUnlocked, 1);
        profile.EventBus.Fire(new DroneUnlockedEvent { DroneTemplate = drone });
    }

    public bool IsUpgradeUnlocked(VehicleProfileTO vehicle, UpgradeType type)
    {
        return GetUpgradeLevel(vehicle, type) >= 0;
    }

    /// <summary>The upgrade's level on the vehicle; -1 while it is locked.</summary>
    public int GetUpgradeLevel(VehicleProfileTO vehicle, UpgradeType type)
    {
        // A null vehicle and a vehicle with no entry for the type both give -1.
        return vehicle == null ? -1 : LevelOf(vehicle.Upgrades, type);
    }

    public UpgradeState UnlockVehicleUpgrade(VehicleTemplate vehicle, UpgradeType type, OpTypes op)
    {
        var owned = GetVehicleTO(vehicle);
        if (owned == null)
        {
            return UpgradeState.NotAvailable;
        }
        // The array is passed by ref because Unlock may assign a new array, and the result must
        // land back in owned.Upgrades.
        var state = Unlock(vehicle.upgradeOptions, ref owned.Upgrades, type, op);
        if (state == UpgradeState.Purchased && op == OpTypes.Real)
        {
            OnVehicleUpgradeUnlocked.Fire(vehicle, type);
        }
        return state;
    }

    public UpgradeState UpgradeVehicle(VehicleTemplate vehicle, UpgradeType type, OpTypes op)
    {
        var owned = GetVehicleTO(vehicle);
        if (owned == null)
        {
            return UpgradeState.NotAvailable;
        }
        // No ref is needed here: Upgrade raises the level of the existing element in place.
        var state = Upgrade(vehicle.upgradeOptions, owned.Upgrades, type, op);
        if (state == UpgradeState.Purchased && op == OpTypes.Real)
        {
            OnVehicleUpgraded.Fire(vehicle, type);
        }
        return state;
    }

    public UpgradeState UnlockDroneUpgrade(DroneTemplate drone, UpgradeType type, OpTypes op)
    {
        var owned = GetDroneTO(drone);
        if (owned == null)
        {
            return UpgradeState.NotAvailable;
        }
        // Stars are read before the change so that CheckRankUp can compare against them
        // afterwards.
        int stars = GetStarLevel(drone);
        var state = Unlock(drone.upgradeOptions, ref owned.Upgrades, type, op);
        CheckRankUp(drone, stars, state, op);
        return state;
    }

    public UpgradeState UpgradeDrone(DroneTemplate drone, UpgradeType type, OpTypes op)
    {
        var owned = GetDroneTO(drone);
        if (owned == null)
        {
            return UpgradeState.NotAvailable;
        }
        int stars = GetStarLevel(drone);
        var state = Upgrade(drone.upgradeOptions, owned.Upgrades, type, op);
        CheckRankUp(drone, stars, state, op);
        return state;
    }

    /// <summary>
    /// A drone's rank: for each of its upgrades, one star per levelsPerStar levels, at most that
    /// upgrade's stars.
    /// </summary>
    public int GetStarLevel(DroneTemplate drone)
    {
        var owned = GetDroneTO(drone);
        if (owned == null)
        {
            return 0;
        }
        // Options with levelsPerStar 0 or less are skipped, which also avoids dividing by zero.
        // Locked upgrades (-1) count as 0. Integer division is used: with levelsPerStar 3, stars 2
        // and level 7, the option gives min(7/3, 2) = 2.
        return drone.upgradeOptions.Where(o => o != null && o.levelsPerStar > 0)
            .Sum(o => System.Math.Min(System.Math.Max(LevelOf(owned.Upgrades, o.upgradeType), 0) / o.levelsPerStar, o.stars));
    }

    /// <summary>
    /// Unlocking sets level 0, which yields 0 stars just as locked does. In practice only an
    /// upgrade can raise the rank and fire the event.
    /// </summary>
    private void CheckRankUp(DroneTemplate drone, int starsBefore, UpgradeState state, OpTypes op)
    {
        if (state != UpgradeState.Purchased || op != OpTypes.Real)
        {
            return;
        }
        int stars = GetStarLevel(drone);
        if (stars > starsBefore)
        {
            profile.EventBus.Fire(new DroneRankedUpEvent { DroneTemplate = drone, stars = stars });
        }
    }

    /// <summary>
    /// A missing array or a missing entry reads as -1, meaning locked.
    /// </summary>
    internal static int LevelOf(ponshared.proto.UpgradeItem[] upgrades, UpgradeType type)
    {
        var upgrade = UpgradeOf(upgrades, type);
        return upgrade == null ? -1 : upgrade.level;
    }

    private static ponshared.proto.UpgradeItem UpgradeOf(ponshared.proto.UpgradeItem[] upgrades, UpgradeType type)
    {
        // If an array holds the same type twice, the first entry wins.
        return upgrades == null ? null : upgrades.FirstOrDefault(u => u != null && u.upgradeType == type);
    }

    internal static com.torvinex.pangolin.config.UpgradeItem OptionOf(com.torvinex.pangolin.config.UpgradeItem[] options, UpgradeType type)
    {
        return options == null ? null : options.FirstOrDefault(o => o != null && o.upgradeType == type);
    }

    /// <summary>Unlocks an upgrade option at level 0 for its unlock cost once its requirements are met.</summary>
    internal UpgradeState Unlock(com.torvinex.pangolin.config.UpgradeItem[] options, ref ponshared.proto.UpgradeItem[] upgrades, UpgradeType type, OpTypes op)
    {
        var option = OptionOf(options, type);
        // Requirements are checked before the already-unlocked test. An unlocked upgrade whose
        // requirements no longer hold therefore reports NotAvailable.
        if (option == null || CheckRequirements(option.requireOtherVehicle, option.requirePlayerLevel, option.requireStat).Count > 0)
        {
            return UpgradeState.NotAvailable;
        }
        if (LevelOf(upgrades, type) >= 0)
        {
            return UpgradeState.AlreadyUnlocked;
        }
        var cost = option.unlockCost;
        if (!profile.Resources.CanAfford(cost))
        {
            return UpgradeState.CantAfford;
        }
        if (op == OpTypes.Real)
        {
            profile.Resources.Spend(cost);
            // A null array is replaced by an empty one so the new entry has somewhere to go.
            upgrades = upgrades ?? new ponshared.proto.UpgradeItem[0];
            ArrayUtils.AddToArray(ref upgrades, new ponshared.proto.UpgradeItem { upgradeType = type, level = 0 });
            profile.MarkDirty();
        }
        return UpgradeState.Purchased;
    }

    /// <summary>Raises an unlocked upgrade one level for the cost of the next level.</summary>
    internal UpgradeState Upgrade(com.torvinex.pangolin.config.UpgradeItem[] options, ponshared.proto.UpgradeItem[] upgrades, UpgradeType type, OpTypes op)
    {
        var option = OptionOf(options, type);
        if (option == null)
        {
            return UpgradeState.NotAvailable;
        }
        var upgrade = UpgradeOf(upgrades, type);
        if (upgrade == null || upgrade.level < 0)
        {
            return UpgradeState.NotUnlocked;
        }
        // Levels run from 0 to maxLevel. With maxLevel 3, an upgrade at level 3 reports MaxLevel.
        if (upgrade.level >= option.maxLevel)
        {
            return UpgradeState.MaxLevel;
        }
        // The cost is indexed by the current level, so going from level 0 to level 1 costs
        // levelCost[0].
        var cost = CostOf(option, upgrade.level);
        if (!profile.Resources.CanAfford(cost))
        {
            return UpgradeState.CantAfford;
        }
        if (op == OpTypes.Real)
        {
            profile.Resources.Spend(cost);
            upgrade.level++;
            profile.MarkDirty();
        }
        return UpgradeState.Purchased;
    }

    /// <summary>The cost of going from level index to the next; the last cost stands for the levels past it.</summary>
    internal static Resource CostOf(com.torvinex.pangolin.config.UpgradeItem option, int index)
    {
        // When no level costs are listed, the cost is null.
        if (option.levelCost == null || option.levelCost.Length == 0)
        {
            return null;
        }
        // With three costs, moving up from level 5 uses index min(5, 2) = 2, the last cost.
        return option.levelCost[System.Math.Min(index, option.levelCost.Length - 1)];
    }

    internal void Load(UserProfileTO to)
    {
        Vehicles.Clear();
        // Null entries in the saved form are dropped.
        Vehicles.AddRange(to.Vehicles.Where(v => v != null));
        Drones.Clear();
        Drones.AddRange(to.Drones.Where(d => d != null));
        // If the saved id matches no vehicle, the first vehicle is used, or null when there are
        // none.
        CurrentVehicle = Vehicles.Find(v => v.id == to.CurrentVehicle) ?? Vehicles.FirstOrDefault();
    }

    internal void Save(UserProfileTO to)
    {
        to.Vehicles = Vehicles.ToArray();
        to.Drones = Drones.ToArray();
        // With no current vehicle, an empty string is saved.
        to.CurrentVehicle = CurrentVehicle != null ? CurrentVehicle.id : string.Empty;
    }
}
