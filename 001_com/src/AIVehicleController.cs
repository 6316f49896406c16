using UnityEngine;

/// <summary>
/// An enemy, rival or boss vehicle. It drives down its lane at its own speed while the road moves
/// under it at the active vehicle's, so a slower one comes down toward the player and one left
/// behind (or far ahead) leaves the race; a boss instead stops BossHoldDistance ahead of the player
/// and stays until it is beaten. Its death is handled on its next tick, once whatever
/// killed it is done with it: a boss's death is reported, then the vehicle is destroyed (and drops
/// its loot).
/// </summary>
public class AIVehicleController : BaseVehicleController, IPoolableModel
{
	/// <summary>How far ahead of the player a vehicle may get before it has left the race.</summary>
	public const float MaxDistanceAhead = 4000f;
	/// <summary>Where a boss stops coming down the road.</summary>
	public const float BossHoldDistance = 1200f;

	private readonly System.Action<DamageSource> _onDied;
	private bool died;

	public uint InstanceId { get; set; }

	public AIVehicleController()
	{
		_onDied = OnDied;
	}

	public override void Init(GameSessionModel gameSession, VehicleModel vehicle)
	{
		base.Init(gameSession, vehicle);
		Health.OnDeath.AddListener(_onDied);
	}

	public void PoolReset()
	{
		GameSession = null;
		Model = null;
		died = false;
	}

	private void OnDied(DamageSource source)
	{
		died = true;
	}

	public override void Tick(float deltaTime)
	{
		if (died)
		{
			died = false;
			if (Model == GameSession.BossVehicle)
			{
				GameSession.OnBossDefeated.Fire(Model);
			}
			GameSession.DestroyVehicleModel(Model);
			return;
		}
		var model = Model;
		base.Tick(deltaTime);
		if (model.Controller != this || !model.IsActive)
		{
			return;
		}
		var active = GameSession.ActiveVehicle;
		model.Runner.Distance += (model.FinalMoveSpeed - active.FinalMoveSpeed * GameSession.FinalDifficultyModifier) * deltaTime;
		if (model == GameSession.BossVehicle)
		{
			model.Runner.Distance = Mathf.Max(model.Runner.Distance, BossHoldDistance);
		}
		else if (model.Runner.Distance < -model.Template.worldSize || model.Runner.Distance > MaxDistanceAhead)
		{
			GameSession.DestroyVehicleModel(model);
		}
	}
}
