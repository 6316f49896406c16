/*
 * Runtime state of one vehicle in a game session, built from a VehicleProfileTO definition and
 * pooled for reuse. It holds four components: a road runner, buffs, health and a weapon system.
 * Init wires these up in dependency order, sizes the drone slots and applies the template's active
 * buff and level buff. PoolReset clears all of that before reuse. Upgrade levels come from the
 * definition's upgrade list, where -1 means locked. Power and DPS add up the weapons at the
 * vehicle's hardpoints and those of its drones, so both need Init to have created Drones.
 */
using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.events;
using UnityEngine;

public class VehicleModel : BaseModel<VehicleProfileTO, IVehicleController>
                                                    , ICollidable
                                                    , IDodgeable
                                                    , ITeamMember
                                                    , IRoadRunner 
                                                    , IIdentifiable {

    // Components
    public readonly RoadRunner runner = new RoadRunner();
    public readonly Buffable Buffs = new Buffable();
    public readonly Health Health = new Health();
    public readonly WeaponSystem Weapons = new WeaponSystem();

    VehicleTemplate _vehicleTemplate;

    // Events
    public readonly Command<bool> OnActiveChanged = new Command<bool>();
    public readonly Command<VehicleModel> OnDestroyed = new Command<VehicleModel>();
    /// <summary>
    /// Made once in the constructor, so every Init after a pool reuse subscribes the same delegate
    /// instance.
    /// </summary>
    readonly System.Action<bool> _activeChanged;

    //State
    bool _IsActive = true;

    // Status
    public int SpawnedLane = -1;

    public GameSessionModel GameSession { get; private set; }

    public VehicleModel() {
        _activeChanged = ActiveChanged;
    }

    /// <summary>
    /// Clears listeners so a reused instance doesn't notify the previous user's subscribers. It
    /// nulls the cached template so the next Definition's template is looked up again.
    /// </summary>
    public override void PoolReset()
    {
        base.PoolReset();
        GameSession = null;
        Runner.PoolReset();
        Buffs.PoolReset();
        this.Health.PoolReset();
        Weapons.PoolReset();
        OnActiveChanged.ClearListeners();
        OnDestroyed.ClearListeners();
        _IsActive = true;

        Drones = null;
        IsPlayer = false;
        IsTransformation = false;
        _vehicleTemplate = null;
    }

    public VehicleTemplate Template {
        get
        {
            // Looked up by the definition's template id on first use and cached until PoolReset.
            if (_vehicleTemplate == null)
            {
                _vehicleTemplate = GameConfigHandler.Instance.GetVehicleById(this.Definition.Template);
            }
            return _vehicleTemplate;
        }
    }

    public RoadRunner Runner {
        get {
            return runner;
        }
    }

    public bool IsActive {
        get { return _IsActive; }
        set {
            // Fires only on a real change, so setting the same value twice raises no event.
            if(_IsActive != value) {
                _IsActive = value;
                OnActiveChanged.Fire(value);
            }
        }
    }
    public float FinalMoveSpeed {
        get {
            // The flat bonus is added before the multiplier: speed 10, bonus 2 and modifier 1.5
            // give (10 + 2) * 1.5 = 18.
            return (Template.speed + Buffs.SpeedBonus) * Buffs.SpeedModifier;
        }
    }
    public DroneModel[] Drones { get; private set; }

    public bool IsPlayer { get; private set; }
    public bool IsTransformation { get; private set; }
    public Teams Team { get; set; }
    public float Duration { get; set; }
    public ZoneTemplate HomeZoneTemplate { get; set; }

    public float Power {
        get {
            // Starts at 1 and adds levelModifier for each weapon found. Weapons at 0.2 and 0.3
            // give a power of 1.5.
            float power = 1;
            if (Template.weaponSystem != null)
            {
                for (int i = 0; i < Template.weaponSystem.weaponHardpoints.Length; i++)
                {
                    // Vehicle hardpoints count only when their upgrade is unlocked. The drone loop
                    // below has no such check and uses whatever level the drone reports.
                    if (IsUpgradeUnlocked(Template.weaponSystem.weaponHardpoints[i].upgradeRef))
                    {
                        var level = GetUpgradeLevel(Template.weaponSystem.weaponHardpoints[i].upgradeRef);
                        var weapon = Weapons.GetWeapon(i, level);
                        if (weapon != null)
                            power += weapon.levelModifier;
                    }
                }
            }
            for (int i = 0; i < Drones.Length; i++)
            {
                var drone = Drones[i];
                if (drone != null)
                {
                    for (int j = 0; j < drone.Template.weaponHardpoints.Length; j++)
                    {
                        var level = drone.GetUpgradeLevel(drone.Template.weaponHardpoints[j].upgradeRef);
                        var weapon = drone.Weapons.GetWeapon(j, level);
                        if (weapon != null)
                            power += weapon.levelModifier;
                    }
                }
            }
            return power;
        }
    }

    public int GetDroneCount()
    {
        int count = 0;
        // Slots are never compacted, so empty slots can sit between filled ones; this counts the
        // filled ones.
        for (int i = 0; i < Drones.Length; i++)
        {
            if (Drones[i] != null)
            {
                count++;
            }
        }
        return count;
    }

    public bool CanAddDrone()
    {
        for (int i = 0; i < Drones.Length; i++)
        {
            if (Drones[i] == null) { return true; }
        }
        return false;
    }

    // Remove the drone
    internal void RemoveDrone(DroneModel droneModel)
    {
        // Clears every slot that holds this drone; a drone not in any slot leaves the array
        // unchanged.
        for (int i = 0; i < Drones.Length; i++)
        {
            if (Drones[i] == droneModel)
            {
                Drones[i] = null;
            }
        }
    }

    // Add the drone to the given slot if that slot is empty.
    // Returns either the slot the drone was added to or -1 if the slot was taken
    internal int AddDrone(DroneModel droneModel, int slot)
    {
        // The slot must be within 0 to droneCount - 1; an occupied slot is left as it is and gives
        // -1.
        if (Drones[slot] == null)
        {
            Drones[slot] = droneModel;
            return slot;
        }
        return -1;
    }

    public float DPS
    {
        get
        {
            // Each weapon adds (baseDamage + projectile damage) * numShots * rateOfFire. Base 5,
            // projectile 10, 2 shots and 3 per second add 15 * 2 * 3 = 90.
            var dps = 0f;
            if (Template.weaponSystem != null)
            {
                for (int i = 0; i < Template.weaponSystem.weaponHardpoints.Length; i++)
                {
                    if (IsUpgradeUnlocked(Template.weaponSystem.weaponHardpoints[i].upgradeRef))
                    {
                        var level = GetUpgradeLevel(Template.weaponSystem.weaponHardpoints[i].upgradeRef);
                        var weapon = Weapons.GetWeapon(i, level);
                        // Vehicle weapons without a projectile add nothing. Drone weapons without
                        // one still add their base damage, counting the projectile's damage as 0.
                        if (weapon != null && weapon.projectile != null)
                            dps += (weapon.baseDamage + (weapon.projectile == null ? 0 : weapon.projectile.damage)) * weapon.numShots * weapon.rateOfFire;
                    }
                }
            }
            for (int i = 0; i < Drones.Length; i++)
            {
                var drone = Drones[i];
                if (drone != null)
                {
                    for (int j = 0; j < drone.Template.weaponHardpoints.Length; j++)
                    {
                        var level = drone.GetUpgradeLevel(drone.Template.weaponHardpoints[j].upgradeRef);
                        var weapon = drone.Weapons.GetWeapon(j, level);
                        if (weapon != null)
                            dps += (weapon.baseDamage + (weapon.projectile == null ? 0 : weapon.projectile.damage)) * weapon.numShots * weapon.rateOfFire;
                    }
                }
            }
            return dps;
        }
    }

    public bool IsUpgradeUnlocked(UpgradeType type)
    {
        // Level 0 counts as unlocked; only the -1 for a missing entry means locked.
        return GetUpgradeLevel(type) >= 0;
    }

    public int GetUpgradeLevel(UpgradeType type)
    {
        if (Definition == null)
        {
            return -1;
        }

        // The first entry of the requested type wins; with no definition or no matching entry the
        // result is -1.
        for (int i = 0; i < Definition.Upgrades.Length; i++)
        {
            if (Definition.Upgrades[i].upgradeType == type)
            {
                return Definition.Upgrades[i].level;
            }
        }

        return -1;
    }

    public int GetUpgradeMaxLevel(UpgradeType type)
    {
        // Returns 0 when there is no template or the template has no option of that type.
        var maxLevel = 0;
        if (Template == null)
        {
            return maxLevel;
        }
        var upgadeItem = Template.upgradeOptions.Find(s => s.upgradeType == type);
        if (upgadeItem == null)
        {
            return maxLevel;
        }
        return upgadeItem.maxLevel;
    }

    public void OnCollision(ICollidable other) {
        Controller.HandleCollision(other);
    }

    public void OnDodge(IDodgeable other, Vector3 position) {
        Controller.HandleDodge(other, position);
    }

	//-------------------------------------------------------------------------
	public void Init(GameSessionModel gameSession, bool isPlayer, bool isTransformation) {
        GameSession = gameSession;
        IsPlayer = isPlayer;
        IsTransformation = isTransformation;
        this.Duration = Template.duration;

        // Resets the runner before Weapons.Init receives it, so a reused instance starts with a
        // clean runner.
        Runner.PoolReset();

        // Weapon
        Weapons.Init(GameSession, this, Template.weaponSystem?.weaponHardpoints, Runner);

        // Health
        this.Health.Init();
        // Buffs
        Buffs.Init(this.Health);

        this.Components.Add(Runner);
        // Health is initialised before Buffs.Init receives it, and all four components are
        // registered only once they are initialised.
        this.Components.Add(this.Health);
        this.Components.Add(Buffs);
        this.Components.Add(Weapons);


        // Drones
        
        Drones = new DroneModel[Template.droneCount];

        // Active Changed
        OnActiveChanged.AddListener(_activeChanged);


        if(Template.activeBuff != null) {
            Buffs.AddBuff(Template.activeBuff);
        }

        

        // apply level-based modifiers
        if (Template.levelSystem != null
                && Template.levelSystem.buffLevels != null
                && Template.levelSystem.buffLevels.Length > 0)
        {
            // The upgrade level is clamped to the last buff entry. Level 5 with three buff levels
            // uses index 2, and a locked upgrade (-1) adds no level buff.
            var buffLevel = Mathf.Min(GetUpgradeLevel(Template.levelSystem.buffUpgrade), Template.levelSystem.buffLevels.Length - 1);
            if (buffLevel >= 0)
            {
                Buffs.AddBuff(Template.levelSystem.buffLevels[buffLevel]);
            }
        }

    }

    // Changing the active state effects the drones
    void ActiveChanged(bool active) {
        // Every occupied drone slot takes on the vehicle's active state; empty slots are skipped.
        for (int i = 0; i < Drones.Length; i++) {
            if(Drones[i] != null) {
                Drones[i].IsActive = active;
            }
        }
    }

    public DamageSource GetDamageSource() {
        var source = new DamageSource();
        source.type = "collision";
        // Collision damage carries the definition id, or null when there is no definition.
        source.id = Definition == null ? null : Definition.id;
        return source;
    }
}
