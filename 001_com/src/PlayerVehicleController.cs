using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// The player's vehicle (or the transformation it has become): it steers toward where the player
/// points, collects the pickups it touches, takes the hits of obstacles, is awarded dodges for
/// vehicles it passes close by and loses them on a crash. Its buffs can wipe the screen and tag what
/// the player is doing for missions. When it dies, a transformation gives way to the player's
/// vehicle again; the player's vehicle leaves the road and the race waits for a continue.
/// </summary>
public class PlayerVehicleController : BaseVehicleController
{
	/// <summary>The track's edges: the vehicle's centre stays within them.</summary>
	public const float TrackEdge = 467f;

	private readonly IInputController input;
	private readonly System.Action<DamageSource> _onDied;
	private float steerVelocity;
	private bool died;

	public PlayerVehicleController(IInputController input)
	{
		this.input = input;
		_onDied = OnDied;
	}

	public override void Init(GameSessionModel gameSession, VehicleModel vehicle)
	{
		base.Init(gameSession, vehicle);
		Health.OnDeath.AddListener(_onDied);
		steerVelocity = 0;
		died = false;
	}

	public override void CleanUp()
	{
		base.CleanUp();
		Health.OnDeath.RemoveListener(_onDied);
	}

	/// <summary>Death is handled on the next tick, once whatever killed the vehicle is done with it.</summary>
	private void OnDied(DamageSource source)
	{
		died = true;
	}

	public override void Tick(float deltaTime)
	{
		if (died)
		{
			died = false;
			Die();
			return;
		}
		if (Model.IsActive)
		{
			// handlingDelay is how long the vehicle takes to reach the pointed place; a larger
			// handlingMultiplier makes it quicker.
			var smoothTime = Model.Template.handlingDelay / Mathf.Max(0.01f, Model.Template.handlingMultiplier);
			var target = Mathf.Clamp(input.Runner.Position, -TrackEdge, TrackEdge);
			Model.Runner.Position = Mathf.SmoothDamp(Model.Runner.Position, target, ref steerVelocity, smoothTime, float.PositiveInfinity, deltaTime);
		}
		base.Tick(deltaTime);
	}

	private void Die()
	{
		Debug.LogFormat("{0} was destroyed", Model.Template.id);
		if (Model.IsTransformation)
		{
			GameSession.DestroyVehicleModel(Model);
			return;
		}
		GameSession.DestroyVehicleModel(Model);
		App.Instance.Sound.Play("player_death");
		// Only a race being played waits for a continue; one whose stage is done goes on to its end.
		if (GameSession.State == GameSessionModel.GameState.Playing)
		{
			GameSession.State = GameSessionModel.GameState.Continue;
		}
	}

	public override void HandleCollision(ICollidable other)
	{
		var pickup = other as PickupModel;
		var obstacle = other as ObstacleModel;
		var vehicle = other as VehicleModel;
		if (pickup != null)
		{
			CollectPickup(pickup);
			return;
		}
		if (obstacle != null)
		{
			Health.TakeDamage(obstacle.Definition.damage, obstacle.GetDamageSource(), false);
			return;
		}
		if (vehicle != null)
		{
			GameSession.UnawardDodge(vehicle);
		}
		base.HandleCollision(other);
	}

	public override void HandleDodge(IDodgeable other, Vector3 position)
	{
		var vehicle = other as VehicleModel;
		if (vehicle != null && vehicle.Template != null)
		{
			GameSession.AwardDodge(other, vehicle.Template.DodgedStat, vehicle.Template.DodgeAwardDelay, position);
		}
	}

	protected override void OnBuffActivated(BuffTemplate buff)
	{
		if (buff.screenWipe)
		{
			GameSession.ScreenWipe(Model, buff.piercing);
		}
		GameSession.Player.Stats.AddTag(buff.missionTag);
	}

	protected override void OnBuffDeactivated(BuffTemplate buff)
	{
		GameSession.Player.Stats.RemoveTag(buff.missionTag);
	}
}
