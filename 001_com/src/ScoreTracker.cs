/// <summary>
/// The race's score: a point for every DistancePerPoint of road travelled, times the active
/// vehicle's distanceScoreMultiplier, and the pointsValue of every enemy killed, each times the
/// active vehicle's score modifier.
/// </summary>
public class ScoreTracker : ITickable
{
	public const float DistancePerPoint = 10f;

	private GameSessionModel GameSession;
	private float lastDistance;
	private float score;

	public long TotalScore
	{
		get { return (long)score; }
	}

	public void Init(GameSessionModel gameSession)
	{
		GameSession = gameSession;
		gameSession.OnVehicleDestroyed.AddListener(VehicleDestroyed);
	}

	private void VehicleDestroyed(VehicleModel vehicle)
	{
		if (!vehicle.Health.IsAlive && vehicle.Team == Teams.Enemy)
		{
			score += vehicle.Template.pointsValue * GameSession.ActiveVehicle.Buffs.ScoreModifier;
		}
	}

	public void Tick(float deltaTime)
	{
		var vehicle = GameSession.ActiveVehicle;
		score += (GameSession.DistanceTravelled - lastDistance) / DistancePerPoint * vehicle.Template.distanceScoreMultiplier * vehicle.Buffs.ScoreModifier;
		lastDistance = GameSession.DistanceTravelled;
	}
}
