/*
 * Drives one pooled pickup each frame and passes its collisions on to the game session. Init binds
 * the session and a PickupModel after PoolReset has cleared them, and it must run before Tick,
 * which reads the session's active vehicle. Tick applies magnet pull and acceleration to the
 * velocity, then moves the model's runner horizontally and vertically by the definition's motion
 * types, and counts down a limited duration. Collisions reach the session through two routes: the
 * view's trigger callback, and the model's OnCollision.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

using com.torvinex.pangolin.events;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin;


public class PickupController : IController, IPoolableModel, ITickable, IIdentifiable
{
    public GameSessionModel GameSession;
    public PickupModel Model;

    /// <summary>
    /// Seconds left before another edge bounce is allowed. It stays at zero until the first bounce.
    /// </summary>
    float BounceTimer;
    
    //-------------------------------
    // Init
    //-------------------------------

    #region Poolable

    // IPoolableModel

    public PickupController()
    {
    }

    #endregion

    public uint InstanceId
    {
        get;
        set;
    }

    /// <summary>
    /// Drops the session and model references so a reused instance cannot act on the previous
    /// pickup.
    /// </summary>
    public void PoolReset()
    {
        GameSession = null;
        Model = null;
        BounceTimer = 0;
    }

    public void Init(GameSessionModel gameSession, PickupModel pickup)
    {
        this.GameSession = gameSession;
        this.Model = pickup;
    }

    public virtual void CleanUp()
    {
    }
    
    //-------------------------------
    // Collisions
    //-------------------------------
    
    public void CollisionEventFromView(VehicleModel otherEntity, Vector3 point)
    {
        // Only the vehicle the session treats as active is reported; contact with other vehicles
        // is ignored.
        if (otherEntity == GameSession.ActiveVehicle)
        {
            GameSession.CollisionPickupHitsVehicle(Model, otherEntity, point);
        }
    }

    /// <summary>
    /// Reached through PickupModel.OnCollision. Any VehicleModel destroys the pickup; other
    /// collidables do nothing.
    /// </summary>
    public void HandleCollision(ICollidable other)
    {
        var vehicle = other as VehicleModel;
        if (vehicle != null)
        {
            GameSession.DestroyPickupModel(Model, true);
        }
    }


    //-------------------------------
    // Update
    //-------------------------------

    public void Tick(float deltaTime)
    {
        // An uninitialised or pooled controller can still be ticked, so it returns early before
        // touching the session.
        if (Model == null || Model.Definition == null)
        {
            return;
        }

        var definition = Model.Definition;

        if (GameSession.ActiveVehicle.Buffs.Magnet && definition.affectedByMagnet)
        {
            var player = GameSession.ActiveVehicle;

            // x is the lateral gap and y is the gap along the road, aimed at the middle of the
            // player's length.
            var delta = new Vector2(player.Runner.Position - Model.Runner.Position,
                player.Runner.Distance + (player.Template.worldSize * 0.5f) - Model.Runner.Distance);
            // Pull applies only within 800 units, and it falls off linearly. At 400 units the
            // force is 20000 × (1 − 0.5) = 10000, and it is zero at the edge.
            if (delta.sqrMagnitude < (800 * 800))
            {
                var force = 20000 * (1 - delta.magnitude / 800);
                var vector = force * delta.normalized * Time.deltaTime;

                // For other handling directions the components are swapped, because the Random
                // motion code below then drives Distance from x and Position from y.
                if (Model.Direction == HandlingDirection.Horizontal)
                {
                    Model.Velocity += vector;
                }
                else
                {
                    Model.Velocity += new Vector2(vector.y, vector.x);
                }
            }
        }

        // Wraps the angle into [0, 360): 350 + 20 becomes 10.
        Model.Rotation = Mathf.Repeat(Model.Rotation + Model.RotationSpeed * Time.deltaTime, 360);

        // Velocity Change
        Model.Velocity += Model.Acceleration * Time.deltaTime;

        // Horizontal motion calculation
        switch (definition.horizontalMotionType)
        {
            case HorizontalPickupMotionType.Random:
                // Old method of calculating horizontal motion
                if (Model.Direction == HandlingDirection.Horizontal)
                {
                    Model.Runner.Position += (Model.Velocity.x * Time.deltaTime);
                }
                else
                {
                    Model.Runner.Distance += (Model.Velocity.x*Time.deltaTime);
                }
                
                // Edge bouncing applies only to lateral movement in horizontal handling.
                if (Model.Direction == HandlingDirection.Horizontal) {
                // Integer division gives bounds of -467 and +467.
                var trackWidth = 935;
                var minPosition = -trackWidth/2;
                var maxPosition = trackWidth/2;

                if(BounceTimer > 0)
                {
                    BounceTimer -= deltaTime;
                }

                // After a bounce the pickup may still sit on the edge for a few frames. The 0.15 s
                // timer stops the velocity from flipping back and forth while it clears.
                if (BounceTimer <= 0 && (Model.Runner.Position <= minPosition || Model.Runner.Position >= maxPosition) )
                {
                    // Clamps the pickup back inside the bounds before reversing, so it cannot stay
                    // outside.
                    Model.Runner.Position = Mathf.Clamp(Model.Runner.Position, minPosition, maxPosition);
                    Model.Velocity.x *= -1;
                    BounceTimer = .15f;
                }
                }
                break;
            // Overrides any velocity: the position is a sine sweep over time across ±40% of the
            // track width.
            case HorizontalPickupMotionType.Curve:
                // New method of calculating horizontal motion
                Model.Runner.Position = Mathf.Sin(Time.time) * TouchInputController.TrackWidth * 0.4f;
                break;
            case HorizontalPickupMotionType.Fixed:
                // Fixed - nothing to do
                break;
        }


        // Vertical motion calculation
        switch (definition.verticalMotionType)
        {
            case VerticalPickupMotionType.Random:
                // Old method of calculating vertical motion
                if (Model.Direction == HandlingDirection.Horizontal)
                {
                    Model.Runner.Distance += (Model.Velocity.y * Time.deltaTime);
                }
                else
                {
                    Model.Runner.Position += (Model.Velocity.y * Time.deltaTime);
                }
                
                break;
            // Moves the pickup toward the player at its own speed plus the vehicle's speed scaled
            // by difficulty.
            case VerticalPickupMotionType.Relative:
                // Relative
                Model.Runner.Distance -= (Model.Definition.speed + (GameSession.ActiveVehicle.FinalMoveSpeed * GameSession.FinalDifficultyModifier)) * deltaTime;
                break;
            case VerticalPickupMotionType.Fixed:
                // Fixed
                Model.Runner.Distance -= (Model.Definition.speed) * deltaTime;
                break;
        }
        
        // A definition duration of zero or less means the pickup never expires. The model copies
        // its duration in PickupModel.Init.
        if (definition.duration > 0 && Model.Duration > 0)
        {
            Model.Duration -= deltaTime;
            if (Model.Duration <= 0)
            {
                GameSession.DestroyPickupModel(Model, true);
            }
        }
    }
}
