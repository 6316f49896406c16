using UnityEngine;

/// <summary>
/// Brings an obstacle down the road (the road's speed plus its own), lined up with the active vehicle
/// until it locks, its warning beside it. It is gone once it is behind the player, or killed, or
/// has hit the active vehicle (on its next tick, so the hit is dealt first).
/// </summary>
public class ObstacleController : IController, IPoolableModel, ITickable
{
	public GameSessionModel GameSession;
	public ObstacleModel Model;
	private bool spent;

	public uint InstanceId { get; set; }

	public void Init(GameSessionModel gameSession, ObstacleModel obstacle)
	{
		GameSession = gameSession;
		Model = obstacle;
	}

	public void CleanUp()
	{
	}

	public void PoolReset()
	{
		GameSession = null;
		Model = null;
		spent = false;
	}

	public void Tick(float deltaTime)
	{
		if (Model == null)
		{
			return;
		}
		var vehicle = GameSession.ActiveVehicle;
		Model.TickComponents(deltaTime);
		if (!Model.IsLocked)
		{
			Model.Runner.Position = vehicle.Runner.Position;
		}
		Model.ForeshadowRunner.Position = Model.Runner.Position;
		Model.Runner.Distance -= (Model.Definition.speed + vehicle.FinalMoveSpeed * GameSession.FinalDifficultyModifier) * deltaTime;
		if (spent || !Model.Health.IsAlive || Model.Runner.Distance < -Model.Definition.worldSize)
		{
			GameSession.DestroyObstacleModel(Model);
		}
	}

	/// <summary>Only the active vehicle is hit by obstacles.</summary>
	public void CollisionEventFromView(VehicleModel vehicle, Vector3 point)
	{
		if (Model != null && !spent && vehicle == GameSession.ActiveVehicle)
		{
			GameSession.CollisionObstacleHitsVehicle(Model, vehicle, point);
		}
	}

	public void HandleCollision(VehicleModel vehicle)
	{
		spent = true;
	}
}
