/*
 * Drives one pooled projectile each frame. Init and InitModel supply the session, model and player
 * input before Tick runs. Tick keeps or picks a target according to the model's targeting mode,
 * smooths the flight direction toward it, moves the projectile along the road, and asks the
 * session to destroy it once its lifetime passes. Collisions reported by the view are filtered
 * here before the session resolves the hit, and OnCollision records each hit vehicle until the
 * projectile's hit allowance runs out. PoolReset clears every reference and the hit list for
 * reuse.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;

public class ProjectileController : IPoolableModel, IController, ICollidable, IIdentifiable, ITickable
{
    public IInputController PlayerInput { get; private set; }
    
    public GameSessionModel GameSession;
    public ProjectileModel Model;

    /// <summary>
    /// Velocity state that SmoothDamp carries between ticks; cleared on pool reset so a reused
    /// projectile does not inherit a turn.
    /// </summary>
    private Vector3 directionVelocity;
    /// <summary>
    /// Instance ids of vehicles already hit, checked in CollisionEventFromView to ignore repeat
    /// hits on the same vehicle.
    /// </summary>
    private List<uint> registeredHitTargets = new List<uint>();

    public VehicleModel TargetModel { get; private set; }

    public uint InstanceId { get; set; }

    public void InitModel(IInputController playerInput)
    {
        PlayerInput = playerInput;
    }

    public void PoolReset()
    {
        GameSession = null;
        Model = null;
        PlayerInput = null;
        TargetModel = null;
        directionVelocity = new Vector3();
        registeredHitTargets.Clear();
    }

    public void Init(GameSessionModel gameSession, ProjectileModel bullet)
    {
        this.GameSession = gameSession;
        Model = bullet;
    }

    public virtual void CleanUp()
    {
        registeredHitTargets.Clear();
    }

    public void Tick(float deltaTime)
    {
        // A dead target is dropped first, so the homing modes pick a new one in this same tick.
        if (TargetModel != null && !TargetModel.Health.IsAlive)
        {
            TargetModel = null;
        }
        
        // Modes without a case here, such as Fixed, keep whatever direction they already have.
        switch (Model.TargetType)
        {
            case TargetType.Input:
                // Aim point: forward along the track at half the speed (up for friendly, down
                // otherwise) and sideways by the gap to the player's lane; e.g. speed 10 with the
                // player 3 to the right gives (3, 5), normalized to about (0.51, 0.86).
                Vector3 inputDir = Model.Definition.speed*0.5f * (Model.Team == Teams.Friendly ? Vector3.up : -Vector3.up);
                inputDir.x = PlayerInput.Runner.Position - Model.Runner.Position;
                // Direction eases toward the aim over about 0.15 s rather than snapping.
                Model.Direction = Vector3.SmoothDamp(Model.Direction, inputDir.normalized, ref directionVelocity, 0.15f);
                // Angle in degrees measured from straight up: (0, 1) gives 0 and (1, 0) gives −90.
                Model.Angle = Mathf.Rad2Deg * Mathf.Atan2(-Model.Direction.x, Model.Direction.y);
                break;
            case TargetType.HomingNearest:
                // Homing modes choose only when they have no target, so the target stays fixed
                // until it dies.
                if (TargetModel == null)
                {
                    TargetModel = FindNearestTarget();
                }
                break;
            case TargetType.HomingFurthest:
                if (TargetModel == null)
                {
                    TargetModel = FindFurthestTarget();
                }
                break;
            case TargetType.HomingRandom:
                if (TargetModel == null)
                {
                    TargetModel = FindRandomTarget();
                }
                break;
            case TargetType.Random:
                Vector3 dir = Model.Definition.speed*0.5f * (Model.Team == Teams.Friendly ? Vector3.up : -Vector3.up);
                // Lateral aim is the model's random number scaled by half the track width, e.g.
                // 0.5 on a width of 4 aims at x = 1.
                float randomX = Model.RandomNumber * TouchInputController.TrackWidth * 0.5f;
                dir.x = randomX - Model.Runner.Position;
                Model.Direction = Vector3.SmoothDamp(Model.Direction, dir.normalized, ref directionVelocity, 0.15f);
                Model.Angle = Mathf.Rad2Deg * Mathf.Atan2(-Model.Direction.x, Model.Direction.y);
                break;
        }

        // Homing steering: x is the lateral gap and y the gap in road distance to the target.
        if (TargetModel != null && TargetModel.Health.IsAlive)
        {
            Vector3 dirTowardsTarget = Vector3.zero;
            dirTowardsTarget.x = TargetModel.Runner.Position - Model.Runner.Position;
            dirTowardsTarget.y = TargetModel.Runner.Distance - Model.Runner.Distance;
            Model.Direction = Vector3.SmoothDamp(Model.Direction, dirTowardsTarget.normalized, ref directionVelocity, 0.15f);
            Model.Angle = Mathf.Rad2Deg*Mathf.Atan2(-Model.Direction.x, Model.Direction.y);
        }

        // Because Direction is smoothed, its length can drop below 1 mid-turn, which briefly slows
        // the projectile.
        Model.Runner.Position += Model.Direction.x*Model.Definition.speed*deltaTime;
        Model.Runner.Distance += Model.Direction.y*Model.Definition.speed*deltaTime;
        
        Model.Duration += deltaTime;

        // Lifetime cap: after more than 2.5 s of accumulated tick time the projectile is removed
        // whatever its hits; the return skips anything after destruction.
        if (Model.Duration > 2.5f)
        {
            GameSession.DestroyProjectileModel(Model, true);
            return;
        }
    }

    private VehicleModel FindNearestTarget()
    {
        VehicleModel closest = null;
        float closestDistance = float.MaxValue;
        foreach (var model in GameSession.Vehicles)
        {
            if (model.Team == Model.Team)
                continue;
            
            // Squared distance keeps the same ordering as true distance without a square root.
            // Returns null when no vehicle is on another team.
            float dist = (model.Runner.Location - Model.Runner.Location).sqrMagnitude;
            if (dist < closestDistance)
            {
                closest = model;
                closestDistance = dist;
            }
        }

        return closest;
    }

    private VehicleModel FindFurthestTarget()
    {
        VehicleModel furthest = null;
        // Starting at float.MinValue lets the first enemy vehicle win the first comparison.
        float furthestDistance = float.MinValue;
        foreach (var model in GameSession.Vehicles)
        {
            if (model.Team == Model.Team)
                continue;
            
            float dist = (model.Runner.Location - Model.Runner.Location).sqrMagnitude;
            if (dist > furthestDistance)
            {
                furthest = model;
                furthestDistance = dist;
            }
        }

        return furthest;
    }

    private VehicleModel FindRandomTarget()
    {
        List<VehicleModel> targets = GameSession.Vehicles.FindAll(s => s.Team != Model.Team);
        if (targets.Count == 0)
        {
            return null;
        }

        // Range with int arguments excludes the maximum, so each index from 0 to Count−1 can be
        // chosen.
        return targets[UnityEngine.Random.Range(0, targets.Count)];
    }

    public virtual void CollisionEventFromView(VehicleModel vehicle, Vector3 point)
    {
        if (vehicle == null || vehicle.Team == Model.Team)
        {
            return;
        }

        // Don't allow multiple hits on the same vehicle, nor any once the projectile is spent
        if (registeredHitTargets.Contains(vehicle.InstanceId) || !GameSession.Projectiles.Contains(Model))
        {
            return;
        }

        GameSession.CollisionBulletHitsVehicle(Model, vehicle, point);
    }

    public DamageSource GetDamageSource()
    {
        // Names the firing weapon's id, or null when the model or its weapon is missing.
        return new DamageSource
        {
            type = "projectile",
            id = Model == null || Model.Weapon == null ? null : Model.Weapon.id
        };
    }

    public void OnCollision(ICollidable other)
    {
        registeredHitTargets.Add(other.InstanceId);
        Model.HitsRegistered += 1;

        // An allowedHits of −1 lets the projectile pierce without limit; otherwise, e.g. 3, it is
        // destroyed on its third recorded hit.
        if (Model.Definition.allowedHits != -1 && Model.HitsRegistered >= Model.Definition.allowedHits)
        {
            // We hit a vehicle, projectile destroyed.
            GameSession.DestroyProjectileModel(Model, true);
        }
    }
}
