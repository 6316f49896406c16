using UnityEngine;

/// <summary>A part of a race model (runner, health, buffs, weapons) that is reset when the model is pooled.</summary>
public interface IModelComponent
{
    void PoolReset();
}

/// <summary>Drives a race model; CleanUp runs when the model goes back to its pool.</summary>
public interface IController
{
    void CleanUp();
}

/// <summary>Kept in a ModelPool: a fresh id each time it is handed out, reset when released.</summary>
public interface IPoolableModel
{
    uint InstanceId { get; set; }
    void PoolReset();
}

public interface IIdentifiable
{
    uint InstanceId { get; }
}

/// <summary>Something that can hit or be hit in a race.</summary>
public interface ICollidable
{
    uint InstanceId { get; }
    DamageSource GetDamageSource();
}

/// <summary>Something the player can pass close by and be awarded a dodge for.</summary>
public interface IDodgeable
{
    uint InstanceId { get; }
}

/// <summary>The player's side is Friendly (the default); everything it fights is Enemy.</summary>
public enum Teams
{
    Friendly,
    Enemy
}

public interface ITeamMember
{
    Teams Team { get; }
}

/// <summary>Something placed on the road: Position across it, Distance along it.</summary>
public interface IRoadRunner
{
    RoadRunner Runner { get; }
}

public interface IVehicleController : IController, ITickable
{
    void Init(GameSessionModel gameSession, VehicleModel vehicle);
    void HandleCollision(ICollidable other);
    void HandleDodge(IDodgeable other, Vector3 position);
    void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point);
}

/// <summary>The player's steering: where on the road the player points.</summary>
public interface IInputController : IRoadRunner, ITickable
{
}

/// <summary>Something advanced after every frame's movement, as a camera following it.</summary>
public interface ILateTickable
{
    void LateTick(float deltaTime);
}

/// <summary>Moves the race's camera.</summary>
public interface ICameraController
{
}

public interface IWorldBuilderStrategy
{
    void Init(GameSessionModel gameSession, IPangolinCoroutineRunner coroutineRunner);
}

public interface IPickupSpawnerStrategy
{
    void Init(GameSessionModel gameSession, IPangolinCoroutineRunner coroutineRunner);
}

namespace UI.HUD
{
    /// <summary>A part of a race screen that is handed the race's session.</summary>
    public interface IGameSessionObserver
    {
        void SetGameSession(GameSessionModel gameSession);
    }
}

namespace com.torvinex.utils
{
    /// <summary>An object kept in a GameObjectPool, told when it is taken out and put back.</summary>
    public interface IPoolableGameObject
    {
        GameObject gameObject { get; }
        void OnPoolAwake();
        void OnPoolSleep();
    }
}
