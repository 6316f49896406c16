/*
 * Holds the per-instance state of a pooled pickup: its road position, rotation, velocity,
 * acceleration and remaining lifetime. It also answers questions about its template's levels. The
 * controller moves it, and the view reads it to draw.
 */
using UnityEngine;
using com.torvinex.pangolin.config;

public class PickupModel : BaseModel<PickupTemplate, PickupController>, ICollidable, IRoadRunner, IIdentifiable
{
    /// <summary>
    /// One RoadRunner is created per model and reused across pooling. Both Init and PoolReset reset
    /// it.
    /// </summary>
    private readonly RoadRunner runner = new RoadRunner();
    public RoadRunner Runner
    {
        get { return runner; }
    }

    public float Rotation;
    public float RotationSpeed;

    public Vector2 Velocity;
    public Vector2 Acceleration;
    public float Duration;

    public HandlingDirection Direction;
    
    /// <summary>
    /// Definition must already be set, because the lifetime starts from the definition's duration.
    /// </summary>
    public void Init() {
        Duration = Definition.duration;
        runner.PoolReset();
        this.Components.Add(runner);
    }
    
    public override void PoolReset()
    {
        base.PoolReset();
        runner.PoolReset();
        Rotation = 0f;
        RotationSpeed = 0f;
        Velocity = new Vector2 ();
        Acceleration = new Vector2();
        Duration = 0f;
        Direction = HandlingDirection.Horizontal;
    }

    /// <summary>
    /// Hands collisions to the controller, which destroys the pickup when it touches a vehicle.
    /// </summary>
    public void OnCollision(ICollidable other)
    {
        Controller.HandleCollision(other);
    }
    
    public DamageSource GetDamageSource()
    {
        return new DamageSource()
        {
            type = "pickup",
            id = Definition == null ? null : Definition.id
        };
    }

    /// <summary>
    /// True when any level grants an Xp resource. PickupView uses it to pick the boosted prefab.
    /// </summary>
    public bool IsXpPickup()
    {
        bool rc = false;
        foreach( var item in Definition.pickupLevels )
        {
            if( item.resource != null && item.resource.type == ResourceType.Xp )
            {
                rc = true;
                break;
            }
        }
        return rc;
    }

    /// <summary>
    /// True when any level's buff has a positive boosted extra duration.
    /// </summary>
    public bool IsTimeModifiable()
    {
        bool rc = false;
        foreach( var item in Definition.pickupLevels )
        {
            if( item.buff != null && item.buff.boostedExtraDuration > .0f )
            {
                rc = true;
                break;
            }
        }
        return rc;
    }
}
