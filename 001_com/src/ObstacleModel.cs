using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// An enemy obstacle coming down the road at the player. Its warning (foreshadow) sits at
/// ForeshadowDistance; until the obstacle is lockOffset short of it, it keeps lining up with the
/// active vehicle, then it holds its line. Its health is scaled like an enemy's.
/// </summary>
public class ObstacleModel : BaseModel<ObstacleTemplate, ObstacleController>, ICollidable, IRoadRunner, ITeamMember, IIdentifiable
{
	/// <summary>Where obstacles enter the road: the far end of the road that is kept built.</summary>
	public const float SpawnDistance = 1920f;
	/// <summary>Where the warning of an obstacle is shown.</summary>
	public const float ForeshadowDistance = 1600f;

	private readonly RoadRunner runner = new RoadRunner();
	private readonly RoadRunner foreshadowRunner = new RoadRunner();

	public readonly Health Health = new Health();

	public GameSessionModel GameSession { get; private set; }

	public RoadRunner Runner
	{
		get { return runner; }
	}

	public RoadRunner ForeshadowRunner
	{
		get { return foreshadowRunner; }
	}

	public Teams Team
	{
		get { return Teams.Enemy; }
	}

	/// <summary>Past the lock point the obstacle no longer follows the active vehicle.</summary>
	public bool IsLocked
	{
		get { return runner.Distance < foreshadowRunner.Distance + Definition.lockOffset; }
	}

	public void Init(GameSessionModel gameSession)
	{
		GameSession = gameSession;
		runner.PoolReset();
		foreshadowRunner.PoolReset();
		runner.Distance = SpawnDistance;
		foreshadowRunner.Distance = ForeshadowDistance;
		Health.Init();
		var health = Mathf.Max(1f, gameSession.GetScaledHealth(Definition.health, Definition.healthType));
		Health.CurrentHealth = health;
		Health.MaxHealth = health;
		Components.Add(runner);
		Components.Add(Health);
	}

	/// <summary>An obstacle that hits a vehicle is spent.</summary>
	public void OnCollision(VehicleModel vehicle)
	{
		Controller.HandleCollision(vehicle);
	}

	public DamageSource GetDamageSource()
	{
		return new DamageSource { type = "obstacle", id = Definition == null ? null : Definition.id };
	}

	public override void PoolReset()
	{
		base.PoolReset();
		runner.PoolReset();
		foreshadowRunner.PoolReset();
		Health.PoolReset();
		GameSession = null;
	}
}
