/*
 * Tick does nothing outside the Playing state. When it runs, it first clears an obstacle spawn
 * state whose obstacles are all gone, then checks the league promotion boss, enemies, rivals, zone
 * bosses and obstacle sequences in that order. Time schedules use the session's DriveTime in
 * seconds, so the fauna's millisecond intervals are divided by 1000; distance schedules use
 * DistanceTravelled. Init must run before Tick, since it sets the session and every first due
 * value.
 */
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// Brings the race's opponents onto the road while it is played, from the active zone's fauna:
/// an enemy every MinVehicleSpawnInterval to MaxVehicleSpawnInterval milliseconds of driving, in a
/// random lane that is not disabled; an obstacle sequence every ObstacleSpawnInterval milliseconds
/// once InitialNoObstacleInterval has passed; a rival every BalanceConstants.RivalSpawnInterval of
/// road from RivalSpawnMinDistance on; a boss every BossMinSpawnInterval to BossMaxSpawnInterval of
/// road while none is on it. Once the race's score reaches the league room's BossScoreToBeat, the
/// league's promotion boss comes, unless the player has beaten it. Enemies' health is scaled to the
/// player's power.
/// </summary>
public class AIVehicleSpawnStrategy : ITickable
{
	public const int LaneCount = 5;
	/// <summary>How far ahead opponents come onto the road.</summary>
	public const float SpawnDistance = 1920f;

	private GameSessionModel GameSession;
	/// <summary>
	/// Due points: the first two in seconds of drive time, the last two in road distance. Each is
	/// reset from the current value when it fires, so a long frame spawns once rather than catching
	/// up on missed intervals.
	/// </summary>
	private float nextVehicleTime;
	private float nextObstacleTime;
	private float nextRivalDistance;
	private float nextBossDistance;

	public void Init(GameSessionModel gameSession)
	{
		GameSession = gameSession;
		var fauna = gameSession.ActiveZoneFauna;
		var balance = GameConfigHandler.Instance.BalanceConstants;
		nextVehicleTime = VehicleInterval(fauna);
		nextObstacleTime = fauna.InitialNoObstacleInterval / 1000f;
		nextRivalDistance = balance.RivalSpawnMinDistance;
		nextBossDistance = Random.Range((float)balance.BossMinSpawnInterval, balance.BossMaxSpawnInterval);
		// Resets the spawn state that SpawnBoss set, once the boss is beaten.
		gameSession.OnBossDefeated.AddListener(v => GameSession.SpawnState = GameSessionModel.SpawnStates.None);
	}

	private static float VehicleInterval(ZoneFaunaTemplate fauna)
	{
		// The float cast selects Random.Range's float overload, so any value in the range can
		// come; 2000 to 5000 ms gives 2 to 5 seconds.
		return Random.Range(fauna.MinVehicleSpawnInterval, (float)fauna.MaxVehicleSpawnInterval) / 1000f;
	}

	public void Tick(float deltaTime)
	{
		if (GameSession.State != GameSessionModel.GameState.Playing)
		{
			return;
		}
		var fauna = GameSession.ActiveZoneFauna;
		var balance = GameConfigHandler.Instance.BalanceConstants;
		var room = GameSession.LeagueRoom;

		if (GameSession.SpawnState == GameSessionModel.SpawnStates.ObstacleSpawning && GameSession.Obstacles.Count == 0)
		{
			GameSession.SpawnState = GameSessionModel.SpawnStates.None;
		}

		// Checked before the zone boss below, and only while no boss is on the road, so both kinds
		// never spawn together.
		if (GameSession.BossVehicle == null && room != null && room.BossVehicle != null && !GameSession.LeagueBossKilled && GameSession.TotalScore >= room.BossScoreToBeat)
		{
			GameSession.IsLeaguePromotionBoss = true;
			SpawnBoss(room.BossVehicle);
		}

		if (GameSession.DriveTime >= nextVehicleTime)
		{
			nextVehicleTime = GameSession.DriveTime + VehicleInterval(fauna);
			// The next due time is already set, so if no enemy passes its restriction and
			// SelectWeighted returns null, nothing spawns until the next interval.
			var enemies = GameSession.ActiveZoneFaunaFilteredEnemies ?? fauna.Enemies;
			var enemy = GameSessionModel.SelectWeighted(enemies.Where(e => GameSession.CheckSpawnRestrictionRuntime(e.spawnRestriction)), e => e.weighting);
			if (enemy != null)
			{
				Spawn(enemy);
			}
		}

		if (fauna.Rivals.Length > 0 && GameSession.DistanceTravelled >= nextRivalDistance)
		{
			nextRivalDistance = GameSession.DistanceTravelled + balance.RivalSpawnInterval;
			// The int overload of Random.Range excludes its maximum, so the index stays within the
			// array.
			var rival = Spawn(fauna.Rivals[Random.Range(0, fauna.Rivals.Length)]);
			Debug.LogFormat("Rival {0} is on the road at {1:0}", rival.Template.id, GameSession.DistanceTravelled);
		}

		if (fauna.Bosses.Length > 0 && GameSession.BossVehicle == null && GameSession.DistanceTravelled >= nextBossDistance)
		{
			nextBossDistance = GameSession.DistanceTravelled + Random.Range((float)balance.BossMinSpawnInterval, balance.BossMaxSpawnInterval);
			GameSession.IsLeaguePromotionBoss = false;
			SpawnBoss(fauna.Bosses[Random.Range(0, fauna.Bosses.Length)]);
		}

		// Unlike the other schedules, a blocked obstacle spawn leaves its due time unchanged, so
		// the sequence comes on the first tick after spawning ends.
		if (fauna.Obstacles.Length > 0 && fauna.ObstacleSpawnInterval > 0 && GameSession.DriveTime >= nextObstacleTime && !GameSession.IsSpawningOrPending)
		{
			nextObstacleTime = GameSession.DriveTime + fauna.ObstacleSpawnInterval / 1000f;
			SpawnObstacles(fauna.Obstacles[Random.Range(0, fauna.Obstacles.Length)]);
		}
	}

	private VehicleModel Spawn(VehicleTemplate template)
	{
		var vehicle = GameSession.CreateVehicleModel(false, false, new VehicleProfileTO { id = template.id, Template = template.id });
		vehicle.Team = Teams.Enemy;
		vehicle.HomeZoneTemplate = GameSession.ActiveZoneTemplate;
		var health = Mathf.Max(1f, GameSession.GetScaledHealth(template.health, template.healthType));
		vehicle.Health.CurrentHealth = health;
		vehicle.Health.MaxHealth = health;

		// If every lane is disabled, the middle lane (5 / 2 = 2) is used.
		var lanes = Enumerable.Range(0, LaneCount).Where(l => !GameSession.LaneVehicleDisable[l]).ToArray();
		vehicle.SpawnedLane = lanes.Length == 0 ? LaneCount / 2 : lanes[Random.Range(0, lanes.Length)];
		// Centres lanes on zero: lane 0 gives -2 × TrackWidth / 5, lane 2 gives 0, lane 4 gives +2
		// × TrackWidth / 5.
		vehicle.Runner.Position = (vehicle.SpawnedLane - LaneCount / 2) * TouchInputController.TrackWidth / LaneCount;
		// Adding worldSize places the vehicle's whole length beyond SpawnDistance.
		vehicle.Runner.Distance = SpawnDistance + template.worldSize;
		return vehicle;
	}

	private void SpawnBoss(VehicleTemplate template)
	{
		var boss = Spawn(template);
		// Moves the boss back to the centre after Spawn gave it a random lane.
		boss.SpawnedLane = LaneCount / 2;
		boss.Runner.Position = 0;
		GameSession.SpawnState = GameSessionModel.SpawnStates.BossSpawning;
		GameSession.BossSpawnCount++;
		GameSession.OnBossSpawned.Fire(boss);
		Debug.LogFormat("Boss {0} is on the road{1}", template.id, GameSession.IsLeaguePromotionBoss ? " (league promotion)" : "");
	}

	private void SpawnObstacles(ObstacleSequenceTemplate sequence)
	{
		GameSession.SpawnState = GameSessionModel.SpawnStates.ObstacleSpawning;
		var obstacles = sequence.obstacles;
		for (int i = 0; i < obstacles.Length; i++)
		{
			var obstacle = GameSession.CreateObstacleModel(obstacles[i]);
			// Spaces each obstacle i × spacing further along from the distance its model was
			// created at.
			obstacle.Runner.Distance += i * sequence.spacing;
		}
		GameSession.TrackSpawnedObstacleSequence(sequence);
	}
}
