/*
 * Holds the state of one pooled projectile: team, weapon, buffs, targeting mode, heading, lifetime
 * and hit count, plus a road runner giving its lane position and distance along the road. Init
 * fills these from the firing weapon system and registers the runner as a component; PoolReset
 * returns every field to its default. Collisions are forwarded to the controller, which keeps the
 * hit bookkeeping.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

public class ProjectileModel : BaseModel<ProjectileTemplate, ProjectileController>, ICollidable, ITeamMember, IRoadRunner, IIdentifiable
{
    public RoadRunner Runner
    {
        get
        {
            return runner;
        }
    }

    public WeaponTemplate Weapon { get; private set; }
    public Buffable Buffs { get; private set; }
    public Teams Team { get; private set; }

    public Vector2 Direction;
    public float Angle;
    public float Radius;

    public float RandomNumber;

    public TargetType TargetType;

    public float Duration;

    // Number of hits the projectile has had
    public float HitsRegistered = 0;

    /// <summary>
    /// One runner instance lasts the model's whole pooled life; Init and PoolReset reset it rather
    /// than creating a new one.
    /// </summary>
    private readonly RoadRunner runner = new RoadRunner();

    public void Init(WeaponSystem source, WeaponTemplate weapon, Buffable buffs, float randomNumber, TargetType targetType)
    {
        runner.PoolReset();

        Team = source.Team;
        Weapon = weapon;
        Buffs = buffs;
        RandomNumber = randomNumber;
        TargetType = targetType;

        Components.Add(runner);
    }

    public override void PoolReset()
    {
        base.PoolReset();
        runner.PoolReset();

        Weapon = null;
        Buffs = null;
        Team = Teams.Friendly;
        Direction = new Vector2();
        Angle = 0;
        Radius = 0;
        RandomNumber = 0;
        // Fixed is the targeting mode a cleared projectile falls back to.
        TargetType = TargetType.Fixed;
        Duration = 0;
        HitsRegistered = 0;
    }

    public DamageSource GetDamageSource()
    {
        return new DamageSource
        {
            type = "projectile",
            id = Definition == null ? null : Definition.id
        };
    }

    public void OnCollision(ICollidable other)
    {
        Controller.OnCollision(other);
    }
}
