/*
 * Holds the live state of one race: the pooled models on the road (road chunks, overlays,
 * vehicles, drones, projectiles, pickups, obstacles) and the difficulty, score and reward figures.
 * Other systems call the Create* and Destroy* methods, which take a model and its controller from
 * a pool, initialise them, add the model to a public list and fire a Create/Destroy command. The
 * constructor subscribes its own handlers to the player, transformation, boss and pickup commands,
 * so firing those commands also updates the session's vehicle references and the premium-currency
 * count. Tick awards delayed dodges. DestroyDeferred must run later to return deferred projectiles
 * and pickups to their pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using Data;

/// <summary>
/// As an ITickable, its Tick drives only dodge claiming; everything else changes through direct
/// calls and the commands it fires.
/// </summary>
public class GameSessionModel : ITickable
{
	/// <summary>
	/// The spawn phase read by the three IsXSpawningOrPending properties below; None means nothing
	/// is pending or spawning.
	/// </summary>
	public enum SpawnStates
	{
		None,
		ObstaclePending,
		ObstacleSpawning,
		BossPending,
		BossSpawning,
	}

	/// <summary>
	/// Payload for the four collision commands: the two parties in the order the Collision* method
	/// received them, plus the contact point.
	/// </summary>
	public struct CollisionEvent
	{
		public ICollidable First;
		public ICollidable Second;
		public Vector3 Point;

		public CollisionEvent(ICollidable first, ICollidable second, Vector3 point)
		{
			First = first;
			Second = second;
			Point = point;
		}
	}

	public PlayerProfile Player;
	public Guid RaceID { get; private set; }

	public LeagueRoomTemplate LeagueRoom;

	/// <summary>
	/// Each pool recycles models of one kind; the public list of the same kind holds only those
	/// currently live in the race.
	/// </summary>
	private readonly ModelPool<RoadChunkModel> roadChunks;
	private readonly ModelPool<RoadChunkModel> roadOverlays;
	private readonly ModelPool<VehicleModel> vehicles;
	private readonly ModelPool<ProjectileModel> projectiles;
	private readonly ModelPool<PickupModel> pickups;
	private readonly ModelPool<ObstacleModel> obstacles;
	private readonly ModelPool<DroneModel> drones;

	/// <summary>
	/// Controller pools for AI vehicles, drones, pickups, obstacles and projectiles; the player's
	/// controller is built new instead of pooled.
	/// </summary>
	private readonly ModelPool<ProjectileController> projectileControllers;

	private readonly ModelPool<AIVehicleController> aiVehicleControllers;
	private readonly ModelPool<DroneController> droneControllers;
	private readonly ModelPool<PickupController> pickupControllers;
	private readonly ModelPool<ObstacleController> obstacleControllers;

	/// <summary>
	/// Live models, kept in step with the pools: Create* appends and Destroy* removes before the
	/// model is released.
	/// </summary>
	public readonly List<RoadChunkModel> RoadChunks;
	public readonly List<RoadChunkModel> RoadOverlays;
	public readonly List<VehicleModel> Vehicles;
	public readonly List<ProjectileModel> Projectiles;
	public readonly List<PickupModel> Pickups;
	public readonly List<ObstacleModel> Obstacles;
	public readonly List<DroneModel> Drones;

	/// <summary>
	/// Models removed from the live lists but not yet released; DestroyDeferred empties both.
	/// </summary>
	private readonly List<ProjectileModel> projectilesDestroyed;
	private readonly List<PickupModel> pickupsDestroyed;

	public WorldBuilderStrategy WorldBuilderStrategy;
	public AIVehicleSpawnStrategy AIVehicleSpawnStrategy;
	public PickupSpawnerStrategy PickupSpawnStrategy;
	public RivalTracker RivalTracking;
	public ScoreTracker ScoreTracking;

	private PlayerBuffTemplate[] raceBeginActiveBuffs;
	private Tag[] raceBeginActiveBuffTags;

	public IInputController InputController;

	/// <summary>
	/// A fixed placeholder rival named "XP" with level 0 and score 0, built in the constructor.
	/// </summary>
	public readonly RivalBeaten XPRival;
	public readonly List<RivalBeaten> RivalsBeaten;

	public float EnemyPowerMultiplier;
	public float SpeedDifficultyMultiplier;
	public float NextZoneTraveller;
	public float DistanceTravelled;
	public float DeltaTravelledAccumulator;

	public float BuffDifficultyBonus;
	public float BuffDifficultyModifier;

	public float EnemyDifficultyScaling;
	public float SpeedDifficultyScaling;
	public float VehicleWeightingScale;
	private ZoneTemplate activeZoneTemplate;

	/// <summary>
	/// Setting the zone also rebuilds the filtered enemy list, so any restriction that reads the
	/// player vehicle needs SpawnPlayer to have run first.
	/// </summary>
	public ZoneTemplate ActiveZoneTemplate
	{
		get
		{
			return activeZoneTemplate;
		}
		set
		{
			activeZoneTemplate = value;
			// Keeps only enemies whose spawn restriction passes the load-time check; a null
			// restriction passes.
			ActiveZoneFaunaFilteredEnemies = value.Fauna.Enemies.FindAll(e => CheckSpawnRestrictionLoadTime(e.spawnRestriction));
		}
	}

	public ZoneFaunaTemplate ActiveZoneFauna { get { return ActiveZoneTemplate.Fauna; } }
	public VehicleTemplate[] ActiveZoneFaunaFilteredEnemies { get; private set; }
	public RoadChunkTemplate LastRoadChunkTemplate { get; set; }
	public bool LeaguePromotionBossDefeated;
	public int BossSpawnCount;
	public string LastObstacleSpawned;
	public float LastObstacleSpawnTime;

	public int ContinueCount { get; private set; }
	public int PremiumSpent { get; private set; }

	/// <summary>
	/// Example: speed multiplier 1.2, buff bonus 0.3, buff modifier 1.0 gives (1.2 + 0.3) * 1.0 =
	/// 1.5. The constructor sets the modifier to 1, so the default leaves the sum unchanged.
	/// </summary>
	public float FinalDifficultyModifier { get { return (SpeedDifficultyMultiplier + BuffDifficultyBonus) * BuffDifficultyModifier; } }

	/// <summary>The state of the race's driving; states up to it are at or before racing.</summary>
	public const GameState RACING_STATE = GameState.Playing;

	public enum GameState
	{
		Invalid,
		Starting,
		Playing,
		StageComplete,
		Continue,
		Missions,
		Finished,
		Intersitial,
	}

	private GameState _State;

	public VehicleModel PlayerVehicle { get; private set; }
	public VehicleModel TransformationVehicle { get; private set; }
	/// <summary>
	/// The transformation vehicle takes the player's place whenever one exists.
	/// </summary>
	public VehicleModel ActiveVehicle { get { return TransformationVehicle ?? PlayerVehicle; } }
	public VehicleModel BossVehicle { get; private set; }
	public bool IsLeaguePromotionBoss { get; set; }
	public bool LeagueBossKilled { get; private set; }
	public bool LeagueBossKilledThisSession { get; private set; }
	public SpawnStates SpawnState;
	/// <summary>
	/// True for any state other than None, so obstacle and boss phases both count.
	/// </summary>
	public bool IsSpawningOrPending { get { return SpawnState != SpawnStates.None; } }
	public bool IsObstacleSpawningOrPending { get { return SpawnState == SpawnStates.ObstaclePending || SpawnState == SpawnStates.ObstacleSpawning; } }
	public bool IsBossSpawningOrPending { get { return SpawnState == SpawnStates.BossPending || SpawnState == SpawnStates.BossSpawning; } }
	/// <summary>
	/// One flag per lane, sized from the spawn strategy's lane count.
	/// </summary>
	public bool[] LaneVehicleDisable;
	public long TotalScore { get { return ScoreTracking.TotalScore; } }
	/// <summary>
	/// Running total of premium currency carried by live pickups; PickupCreated and PickupDestroyed
	/// raise and lower it, and CheckPickupRestriction reads it.
	/// </summary>
	private int PremiumCurrencyInPlay;

	public ResourcesCollection SessionResources;

	public float StartTime { get; set; }
	public float DriveTime { get; set; }

	public readonly Command<VehicleModel> OnPlayerSpawned;
	public readonly Command<VehicleModel> OnTransformationSpawned;
	public readonly Command<VehicleModel> OnTransformationDestroyed;
	public readonly Command<VehicleModel> OnBossSpawned;
	public readonly Command<VehicleModel> OnBossDefeated;

	/// <summary>
	/// Earliest time a pending dodge may be claimed; CheckDodgeProgress returns at once before
	/// then. PendingDodges counts tracked dodges that are neither collided nor claimed.
	/// </summary>
	private float NextDodgeTime;
	private int PendingDodges;
	/// <summary>
	/// Per-object dodge record. Because it is a struct, any change has to be written back into the
	/// dictionary.
	/// </summary>
	public struct DodgeTracker
	{
		public StatType DodgedStat;
		public bool HasCollided;
		public bool HasClaimed;
		public Vector3 Position;
		public float Time;
	}
	/// <summary>
	/// Keyed by the dodged object's InstanceId; nothing in this class removes entries, so an id is
	/// awarded at most once.
	/// </summary>
	private readonly Dictionary<uint, DodgeTracker> DodgeTracking;
	public readonly Command<DodgeTracker> OnPlayerDodged;
	public readonly Command<GameState> OnStateChanged;
	public readonly Command OnScreenFlash;

	/// <summary>
	/// Vehicle count minus one, and minus one more while a transformation is live. Example: 7
	/// vehicles with a transformation gives 5 enemies.
	/// </summary>
	public int ActiveEnemies { get { return Vehicles.Count - 1 - (TransformationVehicle == null ? 0 : 1); } }

	/// <summary>
	/// Scratch list for write-backs, because a Dictionary can't be assigned to while it is being
	/// enumerated.
	/// </summary>
	private List<KeyValuePair<uint, DodgeTracker>> tempDodgeableUpdates;

	/// <summary>
	/// Scales an XP amount by the balance-table row that matches the level gap between the rival
	/// and the player.
	/// </summary>
	public static int GetFinalXP(int amount, int playerLevel, int rivalLevel)
	{       
		var difference = (rivalLevel - playerLevel);
		var configs = GameConfigHandler.Instance.BalanceConstants.XPBalanceTable;
		// Row 0 is the default. The loop then moves to each later row whose levelDifferential is
		// at most the gap and stops at the first larger one, so rows must ascend. Example:
		// differentials of later rows -2, 0, 3 and gap 1 give the row with 0.
		var entry = configs[0];
		for(var i = 1; i < configs.Length; i++)
		{
			if(difference < configs[i].levelDifferential)
			{
				break;
			}
			else
			{
				entry = configs[i];
			}
		}
		// Example: amount 100 and xpModifier 1.5 give 150.
		var finalValue = Mathf.RoundToInt(entry.xpModifier * amount);
		Debug.LogFormat("{0} xp received, level difference is {1} ({4} vs {5}), multiplier is {2:0.0} so final is {3} xp", amount, difference, entry.xpModifier, finalValue, playerLevel, rivalLevel);
		return finalValue;
	}

	public readonly Command<RoadChunkModel> OnRoadChunkCreated;
	public readonly Command<RoadChunkModel> OnRoadChunkDestroyed;
	public readonly Command<RoadChunkModel> OnRoadOverlayCreated;
	public readonly Command<RoadChunkModel> OnRoadOverlayDestroyed;
	public readonly Command<VehicleModel> OnVehicleCreated;
	public readonly Command<VehicleModel> OnVehicleDestroyed;
	public readonly Command<DroneModel> OnDroneCreated;
	public readonly Command<DroneModel> OnDroneDestroyed;
	public readonly Command<ProjectileModel> OnProjectileCreated;
	public readonly Command<ProjectileModel> OnProjectileDestroyed;
	public readonly Command<PickupModel> OnPickupCreated;
	public readonly Command<PickupModel> OnPickupDestroyed;
	public readonly Command<ObstacleModel> OnObstacleCreated;
	public readonly Command<ObstacleModel> OnObstacleDestroyed;
	public readonly Command<CollisionEvent> OnBulletHitsVehicle;
	public readonly Command<CollisionEvent> OnVehicleHitsVehicle;
	public readonly Command<CollisionEvent> OnObstacleHitsVehicle;
	public readonly Command<CollisionEvent> OnPickupHitsVehicle;

	/// <summary>
	/// The setter fires OnStateChanged on every assignment, even when the value is unchanged.
	/// </summary>
	public GameState State
	{
		get { return _State; }
		set
		{
			_State = value;
			OnStateChanged.Fire(_State);
		}
	}

	public App.RaceSettingOverrides RaceSettingOverride { get; private set; }
	private void PickupCreated(PickupModel pickup)
	{
		PickupDelta(pickup, 1);
	}

	private void PickupDestroyed(PickupModel pickup)
	{
		PickupDelta(pickup, -1);
	}

	/// <summary>
	/// Adds or subtracts the pickup's premium-currency amount (sign +1 or -1). Pickups with no
	/// definition, no level item or another resource type change nothing.
	/// </summary>
	private void PickupDelta(PickupModel pickup, int sign)
	{
		if(pickup != null && pickup.Definition != null)
		{
			var item = GetPickupItem(pickup.Definition);
			if(item != null && item.resource != null && item.resource.type == ResourceType.PremiumCurrency)
			{
				PremiumCurrencyInPlay += item.resource.amount * sign;
			}
		}
	}

	/// <summary>
	/// Builds the empty lists, commands and pools. It takes the league room and the boss-killed
	/// flag from the profile, gives the race a new id, and subscribes its own handlers last.
	/// raceBeginActiveBuffs must be non-null for the tag projection.
	/// </summary>
	public GameSessionModel(PlayerProfile player, PlayerBuffTemplate[] raceBeginActiveBuffs, App.RaceSettingOverrides raceSettingOverride)
	{
		RoadChunks = new List<RoadChunkModel>();
		RoadOverlays = new List<RoadChunkModel>();
		Vehicles = new List<VehicleModel>();
		Projectiles = new List<ProjectileModel>();
		Pickups = new List<PickupModel>();
		Obstacles = new List<ObstacleModel>();
		Drones = new List<DroneModel>();

		projectilesDestroyed = new List<ProjectileModel>(8);
		pickupsDestroyed = new List<PickupModel>(8);

		// Placeholder rival entry used for XP, with fixed name, image path, level 0 and score 0.
		XPRival = new RivalBeaten()
		{
			EntryModel = new LeagueRoomEntryModel(new LeagueRoomEntryTO()
			{
				Clide = "XP",
				PlayerInfo = new LeagueRoomPlayerInfoTO()
				{
					Level = 0,
					Name = "XP",
					ProfileImage = "Icons/XP",
				},
				Score = 0
			}),
			XP = 0,
		};
		RivalsBeaten = new List<RivalBeaten>();

		BuffDifficultyModifier = 1.0f;

		LastObstacleSpawned = "none";

		// The lane flags all start false.
		LaneVehicleDisable = new bool[AIVehicleSpawnStrategy.LaneCount];

		SessionResources = new ResourcesCollection(new EventBus());

		OnPlayerSpawned = new Command<VehicleModel>();
		OnTransformationSpawned = new Command<VehicleModel>();
		OnTransformationDestroyed = new Command<VehicleModel>();
		OnBossSpawned = new Command<VehicleModel>();
		OnBossDefeated = new Command<VehicleModel>();
		OnPlayerDodged = new Command<DodgeTracker>();
		OnStateChanged = new Command<GameState>();
		OnScreenFlash = new Command();

		DodgeTracking = new Dictionary<uint, DodgeTracker>();
		tempDodgeableUpdates = new List<KeyValuePair<uint, DodgeTracker>>();

		OnRoadChunkCreated = new Command<RoadChunkModel>();
		OnRoadChunkDestroyed = new Command<RoadChunkModel>();
		OnRoadOverlayCreated = new Command<RoadChunkModel>();
		OnRoadOverlayDestroyed = new Command<RoadChunkModel>();
		OnVehicleCreated = new Command<VehicleModel>();
		OnVehicleDestroyed = new Command<VehicleModel>();
		OnDroneCreated = new Command<DroneModel>();
		OnDroneDestroyed = new Command<DroneModel>();
		OnProjectileCreated = new Command<ProjectileModel>();
		OnProjectileDestroyed = new Command<ProjectileModel>();
		OnPickupCreated = new Command<PickupModel>();
		OnPickupDestroyed = new Command<PickupModel>();
		OnObstacleCreated = new Command<ObstacleModel>();
		OnObstacleDestroyed = new Command<ObstacleModel>();
		OnBulletHitsVehicle = new Command<CollisionEvent>();
		OnVehicleHitsVehicle = new Command<CollisionEvent>();
		OnObstacleHitsVehicle = new Command<CollisionEvent>();
		OnPickupHitsVehicle = new Command<CollisionEvent>();

		Player = player;

		this.raceBeginActiveBuffs = raceBeginActiveBuffs;

		var roadId = 0U;
		var droneId = 0U;
		var collidableId = 0U;
		var controllerId = 0U;

		// Each getter pre-increments a captured counter, so the first id is 1. Road chunks and
		// overlays share one counter.
		Func<uint> roadIdGetter = () => ++roadId;
		Func<uint> droneIdGetter = () => ++droneId;
		// Vehicles, projectiles, pickups and obstacles share this counter, so the ids it hands out
		// don't repeat across those kinds.
		Func<uint> collidableIdGetter = () => ++collidableId;
		Func<uint> ControllerdGetter = () => ++controllerId;

		drones = new ModelPool<DroneModel>(8, droneIdGetter);
		obstacles = new ModelPool<ObstacleModel>(16, collidableIdGetter);
		pickups = new ModelPool<PickupModel>(64, collidableIdGetter);
		projectiles = new ModelPool<ProjectileModel>(128, collidableIdGetter);
		vehicles = new ModelPool<VehicleModel>(32, collidableIdGetter);
		roadOverlays = new ModelPool<RoadChunkModel>(8, roadIdGetter);
		roadChunks = new ModelPool<RoadChunkModel>(8, roadIdGetter);

		obstacleControllers = new ModelPool<ObstacleController>(16, ControllerdGetter);
		pickupControllers = new ModelPool<PickupController>(16, ControllerdGetter);
		droneControllers = new ModelPool<DroneController>(16, ControllerdGetter);
		aiVehicleControllers = new ModelPool<AIVehicleController>(16, ControllerdGetter);
		projectileControllers = new ModelPool<ProjectileController>(128,  ControllerdGetter);

		// Distinct tags of the race-start buffs, matched by the activePlayerBuffTag restriction.
		raceBeginActiveBuffTags = raceBeginActiveBuffs.Select(b => b.Tag).Distinct().ToArray();
		RaceSettingOverride = raceSettingOverride;
		LeagueRoom = GameConfigHandler.Instance.GetLeagueRoom(Player);
		ContinueCount = 0;
		LeagueBossKilled = player.LeagueBossKilled;

		RaceID = System.Guid.NewGuid();

		// These subscriptions make firing the commands the path that updates PlayerVehicle,
		// TransformationVehicle, BossVehicle and the premium count.
		OnPlayerSpawned.AddListener(PlayerSpawned);
		OnTransformationSpawned.AddListener(TransformationSpawned);
		OnTransformationDestroyed.AddListener(TransformationDestroyed);
		OnBossSpawned.AddListener(BossSpawned);
		OnBossDefeated.AddListener(BossDefeated);
		OnPickupCreated.AddListener(PickupCreated);
		OnPickupDestroyed.AddListener(PickupDestroyed);
	}

	/// <summary>
	/// Fills the pooled chunk with zone, template, distance, position and transition flag before
	/// Init, so Init can read them. The chunk joins RoadChunks before listeners hear of it.
	/// </summary>
	public RoadChunkModel CreateRoadChunkModel(ZoneTemplate zone, RoadChunkTemplate chunk, float distance, bool isTransition)
	{
		var roadChunk = roadChunks.GetOrCreate();
		roadChunk.Zone = zone;
		roadChunk.Template = chunk;
		roadChunk.Runner.Distance = distance;
		roadChunk.Runner.Position = chunk.position;
		roadChunk.IsTransition = isTransition;

		roadChunk.Init(this);

		RoadChunks.Add(roadChunk);

		OnRoadChunkCreated.Fire(roadChunk);

		return roadChunk;
	}

	public void DestroyRoadChunkModel(RoadChunkModel model)
	{
		RoadChunks.Remove(model);

		OnRoadChunkDestroyed.Fire(model);

		roadChunks.Release(model);
	}

	/// <summary>
	/// Overlays get only template, distance and position; unlike road chunks they get no zone and
	/// no Init call.
	/// </summary>
	public RoadChunkModel CreateRoadOverlayModel(RoadChunkTemplate template, float distance)
	{
		var roadChunk = roadOverlays.GetOrCreate();
		roadChunk.Template = template;
		roadChunk.Runner.Distance = distance;
		roadChunk.Runner.Position = template.position;

		RoadOverlays.Add(roadChunk);

		OnRoadOverlayCreated.Fire(roadChunk);

		return roadChunk;
	}

	public void DestroyRoadOverlayModel(RoadChunkModel model)
	{
		RoadOverlays.Remove(model);

		OnRoadOverlayDestroyed.Fire(model);

		roadOverlays.Release(model);
	}

	/// <summary>
	/// Does nothing when a transformation is already active, the template is null, or the player's
	/// garage does not own it.
	/// </summary>
	internal void SpawnTransformation(VehicleTemplate transformation)
	{
		if (ActiveVehicle.IsTransformation) return;

		if (transformation == null) return;
		
		var ownedVehicle = GameConfigHandler.Instance.GetVehicleIfOwned(Player.Garage, transformation);
		if (ownedVehicle == null) return;									

		// The buff goes on the vehicle that is active before the swap, which is the player
		// vehicle.
		ActiveVehicle.Buffs.AddBuff(GameConfigHandler.Instance.Data.GlobalConfig.InvulnerableBuff);

		var result = CreateVehicleModel(true, true, ownedVehicle);

		var health = result.Template.health;
		result.Health.CurrentHealth = health;
		result.Health.MaxHealth = health;
		result.Runner.Distance = 0;
		result.Runner.Position = 0;
		result.Team = Teams.Friendly;

		// The constructor's listener sets TransformationVehicle, takes the player vehicle off the
		// road, wipes the screen and clears non-currency pickups.
		OnTransformationSpawned.Fire(result);
	}

	/// <summary>
	/// Queues a dodge to be claimed dodgeAwardDelay seconds from now. A second award for an id
	/// already tracked is ignored.
	/// </summary>
	internal void AwardDodge(IDodgeable other, StatType dodgedStat, float dodgeAwardDelay, Vector3 position)
	{
		if (DodgeTracking.ContainsKey(other.InstanceId))
		{
			return;
		}

		// Lowers NextDodgeTime only when this dodge is due sooner; the field starts at 0, so the
		// first award doesn't move it.
		var time = Time.time + dodgeAwardDelay;
		if (time < NextDodgeTime)
		{
			NextDodgeTime = time;
		}

		// The entry starts neither collided nor claimed, which makes it eligible in
		// CheckDodgeProgress until UnawardDodge marks it.
		DodgeTracking[other.InstanceId] = new DodgeTracker
		{
			DodgedStat = dodgedStat,
			HasCollided = false,
			HasClaimed = false,
			Position = position,
			Time = time,
		};
		PendingDodges++;
	}

	internal void UnawardDodge(IDodgeable other)
	{
		if (!DodgeTracking.ContainsKey(other.InstanceId))
		{
			return;
		}

		// Marking HasCollided keeps the entry from ever being claimed, while the id stays tracked. Only
		// a dodge still pending leaves the pending count.
		var tracker = DodgeTracking[other.InstanceId];
		if (tracker.HasCollided || tracker.HasClaimed)
		{
			return;
		}
		tracker.HasCollided = true;
		DodgeTracking[other.InstanceId] = tracker;
		PendingDodges--;
	}

	/// <summary>
	/// Claims every due dodge while the player vehicle is active and alive. Each claim adds one to
	/// the dodged stat, fires OnPlayerDodged and lowers PendingDodges. It then resets NextDodgeTime
	/// to the earliest still-unclaimed time.
	/// </summary>
	private void CheckDodgeProgress()
	{
		if (PlayerVehicle == null || !PlayerVehicle.IsActive || !PlayerVehicle.Health.IsAlive || PendingDodges <= 0 || Time.time < NextDodgeTime)
		{
			return;	
		}

		// Reset to the largest value so the loop can lower it to the soonest remaining dodge. With
		// nothing left, checks stop until a new award pulls it back down.
		NextDodgeTime = float.MaxValue;
		foreach (var dodgeable in DodgeTracking)
		{
			var val = dodgeable.Value;
			if (val.HasCollided || val.HasClaimed)
			{
				continue;
			}

			if (Time.time >= val.Time) 
			{
				Player.Stats.Add(val.DodgedStat, 1);
				val.HasClaimed = true;
				tempDodgeableUpdates.Add(new KeyValuePair<uint, DodgeTracker>(dodgeable.Key, val));
				OnPlayerDodged.Fire(val);
				PendingDodges--;
			}
			else if(val.Time < NextDodgeTime)
			{
				NextDodgeTime = val.Time;
			}
		}

		// Writes back the claimed copies after enumeration ends; assigning inside the first loop
		// would throw.
		foreach(var update in tempDodgeableUpdates)
		{
			DodgeTracking[update.Key] = update.Value;
		}
		tempDodgeableUpdates.Clear();
	}

	/// <summary>
	/// Builds a fresh player vehicle at distance 0. Health is the template's plus the armour bonus,
	/// and the vehicle gets a permanent score buff. Also used to respawn on continue.
	/// </summary>
	internal void SpawnPlayer()
	{
		var result = CreateVehicleModel(true, false, Player.Garage.CurrentVehicle);
		var health = result.Template.health;

		// armour upgrade
		if (result.Template.levelSystem != null)
		{
			// Example: upgrade level 2 with three armour entries adds armorLevels[2]. A level of
			// 3, or a negative one, adds 0.
			var upgradeLevel = result.GetUpgradeLevel(result.Template.levelSystem.armorUpgrade);
			var armourBonus = upgradeLevel < 0 || upgradeLevel >= result.Template.levelSystem.armorLevels.Length ? 0 : result.Template.levelSystem.armorLevels[upgradeLevel];
			health += armourBonus;
		}

		result.Health.CurrentHealth = health;
		result.Health.MaxHealth = health;
		result.Runner.Distance = 0;
		result.Runner.Position = 0;
		result.Team = Teams.Friendly;

		OnPlayerSpawned.Fire(result);

		// The score multiplier comes from the player's league room entry, or 1.0 when there is
		// none. It is added after OnPlayerSpawned has made this the PlayerVehicle.
		var scoreBuff = new BuffTemplate();
		scoreBuff.lifeTimeType = BuffLifetimeType.Permanent;
		var roomEntry = GameConfigHandler.Instance.GetLeagueRoomEntry(Player);
		scoreBuff.scoreModifier = roomEntry == null ? 1.0f : roomEntry.multiplier;
		result.Buffs.AddBuff(scoreBuff);
	}

	/// <summary>
	/// Returns the progression entry for the upgrade level stored in the app profile, or null when
	/// the template has no levels, the level is past the end, or the slot is empty.
	/// </summary>
	private PickupProgressionItem GetPickupItem(PickupTemplate template)
	{
		var level = App.Instance.Profile.GetUpgradeLevel(template.upgradeRef);
		if (template.pickupLevels.Length > 0 && level < template.pickupLevels.Length && template.pickupLevels[level] != null)
		{
			return template.pickupLevels[level];
		}
		return null;
	}

	/// <summary>
	/// Only premium-currency pickups are limited; every other pickup is allowed.
	/// </summary>
	public bool CheckPickupRestriction(PickupTemplate selectedItem)
	{
		var allowed = true;
		var item = GetPickupItem(selectedItem);
		if(item != null && item.resource != null && item.resource.type == ResourceType.PremiumCurrency)
		{
			var maxPremiumCurrency = GameConfigHandler.Instance.GlobalConfig.MaxPremiumPerRace;
			// Example: a cap of 10, 4 in play, an item worth 3 and 4 already earned this race
			// gives 11, which is over 10, so the pickup is refused.
			var totalPremiumCurrency = PremiumCurrencyInPlay + item.resource.amount + Player.Stats.Get(StatType.PremiumCurrencyEarned, StatScopeType.Race);
			if (totalPremiumCurrency > maxPremiumCurrency)
			{
				allowed = false;
			}
		}
		return allowed;
	}

	/// <summary>
	/// Checks each restriction field against the profile and race-start buffs, returning false at
	/// the first one that fails; a null restriction passes. Vehicle-level and vehicle-upgrade
	/// checks read PlayerVehicle.
	/// </summary>
	public bool CheckSpawnRestrictionLoadTime(SpawnRestriction restriction)
	{
		if (restriction != null)
		{
			// Passes when at least one listed mission is active and not complete; null entries are
			// skipped.
			if (restriction.activeMissions != null && restriction.activeMissions.Length > 0)
			{
				bool missionOK = false;
				for (int i = 0; i < restriction.activeMissions.Length; i++)
				{
					var restrictionMission = restriction.activeMissions[i];
					if (restrictionMission != null)
					{
						var mission = Player.Missions.GetActiveMission(restrictionMission.id);
						if (mission != null && !mission.Entry.Complete)
						{
							missionOK = true;
							break;
						}
					}
				}

				if (!missionOK)
				{
					return false;
				}
			}
			// The event check is skipped when the player or its events are null. Otherwise the
			// profile's active event must match the restriction's event id.
			if (restriction.activeEvent != null && Player != null && Player.Events != null)
			{
				if (Player.Events.ActiveEvent == null || Player.Events.ActiveEvent.ActiveEvent != restriction.activeEvent.id)
				{
					return false;
				}
			}
			if (restriction.playerLevel > 0)
			{
				// Fails when the player's level is above the restriction's value, so this check
				// passes at or below it.
				if (restriction.playerLevel < Player.Resources.Level)
				{
					return false;
				}
			}
			if (restriction.playerVehicleLevel > 0)
			{
				// Accepts a restriction level within half a level of the player's vehicle.
				// Example: a vehicle template level of 3 accepts 2.5 through 3.5.
				var minVehicleLevel = PlayerVehicle.Template.level - 0.5f;
				var maxVehicleLevel = PlayerVehicle.Template.level + 0.5f;
				if (restriction.playerVehicleLevel < minVehicleLevel || restriction.playerVehicleLevel > maxVehicleLevel)
				{
					return false;
				}
			}
			if (restriction.playerUpgradeUnlocked)
			{
				if (!Player.IsUpgradeUnlocked(restriction.playerUpgradeType))
				{
					return false;
				}
			}
			if (restriction.playerUpgradeLevel > 0 && restriction.playerUpgradeType != UpgradeType.None)
			{
				var upgradeLevel = Player.GetUpgradeLevel(restriction.playerUpgradeType);
				if (upgradeLevel < restriction.playerUpgradeLevel)
				{
					return false;
				}
			}
			if (restriction.playerVehicleUpgradeUnlocked)
			{
				if (!Player.Garage.IsUpgradeUnlocked(PlayerVehicle.Definition, restriction.playerVehicleUpgradeType))
				{
					return false;
				}
			}
			if (restriction.playerVehicleUpgradeLevel > 0 && restriction.playerVehicleUpgradeType != UpgradeType.None)
			{
				var upgradeLevel = Player.Garage.GetUpgradeLevel(PlayerVehicle.Definition, restriction.playerVehicleUpgradeType);
				if (upgradeLevel < restriction.playerVehicleUpgradeLevel)
				{
					return false;
				}
			}
			if (restriction.dronesUnlocked > 0)
			{
				var dronesUsed = Player.Stats.Get(StatType.DronesUnlocked, StatScopeType.Global);
				if (dronesUsed < restriction.dronesUnlocked)
				{
					return false;
				}
			}
			if (restriction.transformationsUnlocked > 0)
			{
				var transformationsUsed = Player.Stats.Get(StatType.TransformationsUnlocked, StatScopeType.Global);
				if (transformationsUsed < restriction.transformationsUnlocked)
				{
					return false;
				}
			}
			if (restriction.statType != StatType.None && restriction.statAmount > 0)
			{
				var stat = Player.Stats.Get(restriction.statType, StatScopeType.Global);
				if (stat < restriction.statAmount)
				{
					return false;
				}
			}
			// Both buff checks compare against the buffs and tags captured at race start, not
			// buffs gained during the race.
			if(restriction.activePlayerBuff != null)
			{
				if(!raceBeginActiveBuffs.Contains(restriction.activePlayerBuff))
				{
					return false;
				}
			}
			if(restriction.activePlayerBuffTag != null)
			{
				if(!raceBeginActiveBuffTags.Contains(restriction.activePlayerBuffTag))
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Checks restrictions that depend on the live race: how many vehicles of a template are on the
	/// road, and whether an event mission is still open.
	/// </summary>
	public bool CheckSpawnRestrictionRuntime(SpawnRestriction restriction)
	{
		if (restriction != null)
		{
			if (restriction.maxActiveVehicleTemplate != null)
			{
				// Counts down once per live vehicle with the matching template id and fails when
				// the count reaches 0. Example: a limit of 2 fails once two such vehicles are
				// live; a limit of 1 or less fails on the first.
				var activeLimit = restriction.maxActiveVehicle;
				for (int i = 0; i < Vehicles.Count; i++)
				{
					var vehicle = Vehicles[i];
					if (vehicle.Template.id == restriction.maxActiveVehicleTemplate_id)
					{
						if (--activeLimit <= 0)
						{
							return false;
						}
					}
				}
			}
			// With anyEventMission set, spawning needs an active event mission that is not yet
			// complete.
			var activeMission = Player.Missions.GetActiveEventMission();
			if (restriction.anyEventMission)
			{
				if (activeMission == null || activeMission.Entry.Complete)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Cost rises with each continue and stays at the last entry. Example: three costs and a
	/// ContinueCount of 5 use index 2.
	/// </summary>
	public Resource GetCurrentContinueCost()
	{
		var continueCosts = GameConfigHandler.Instance.BalanceConstants.ContinueCosts;
		return continueCosts[Mathf.Min(ContinueCount, continueCosts.Length - 1)];
	}

	public enum ContinueRaceResult
	{
		Success,
		Error_InvalidCost,
		Error_CantAfford,
	}

	/// <summary>
	/// Returns an error without side effects when there is no cost or the player can't afford it. A
	/// non-Real opType stops after these checks.
	/// </summary>
	public ContinueRaceResult ContinueRace(OpTypes opTypes = OpTypes.Real)
	{
		var premiumCost = GetCurrentContinueCost();
		if (premiumCost == null)
		{
			return ContinueRaceResult.Error_InvalidCost;
		}
		if (!Player.Resources.CanAfford(premiumCost))
		{
			return ContinueRaceResult.Error_CantAfford;
		}

		// Order matters: pay and count first, respawn the player, then buff and wipe using the new
		// ActiveVehicle, then set Playing, which fires OnStateChanged.
		if (opTypes == OpTypes.Real)
		{
			Player.Resources.Spend(premiumCost);
			ContinueCount++;
			PremiumSpent += premiumCost.amount;
			SpawnPlayer();

			var continueBuff = GameConfigHandler.Instance.Data.GlobalConfig.ContinueBuff;
			if (continueBuff != null)
			{
				ActiveVehicle.Buffs.AddBuff(continueBuff);
			}
			ScreenWipe(ActiveVehicle, true);
			// Each continue eases enemy scaling by 20%; example: 1.5 becomes 1.2.
			EnemyDifficultyScaling *= 0.8f;

			State = GameState.Playing;
		}

		return ContinueRaceResult.Success;
	}

	/// <summary>
	/// Clears everything hostile to the given vehicle's team: projectiles are released at once, and
	/// non-boss vehicles and obstacles are killed. Loops run backwards because destroying removes
	/// from the same lists.
	/// </summary>
	public void ScreenWipe(VehicleModel model, bool piercing)
	{
		for (int i = Projectiles.Count - 1; i >= 0; i--)
		{
			if (Projectiles[i].Team != model.Team)
			{
				DestroyProjectileModel(Projectiles[i], false);
			}
		}
		for (int i = Vehicles.Count - 1; i >= 0; i--)
		{
			var vehicle = Vehicles[i];
			// The boss is spared. Other vehicles are destroyed only if Kill actually left them
			// dead.
			if (vehicle.Team != model.Team && vehicle != BossVehicle)
			{
				vehicle.Health.Kill(new DamageSource(), piercing);
				if (!vehicle.Health.IsAlive)
				{
					DestroyVehicleModel(Vehicles[i]);
				}
			}
		}
		for (int i = Obstacles.Count - 1; i >= 0; i--)
		{
			var obstacle = Obstacles[i];
			if (obstacle.Team != model.Team)
			{
				obstacle.Health.Kill(new DamageSource(), piercing);
				if (!obstacle.Health.IsAlive)
				{
					DestroyObstacleModel(Obstacles[i]);
				}
			}
		}
	}

	/// <summary>
	/// Handler for OnPlayerSpawned. A new vehicle replaces the old one, which goes back to the
	/// pool. Re-firing with the current vehicle only clears the in-transformation tag.
	/// </summary>
	public void PlayerSpawned(VehicleModel model)
	{
		if (PlayerVehicle != model)
		{
			if (PlayerVehicle != null)
			{
				vehicles.Release(PlayerVehicle);
			}

			PlayerVehicle = model;
		}
		Player.Stats.RemoveTag(MissionTagType.InTransformation);
	}

	/// <summary>
	/// Handler for OnTransformationSpawned. It swaps in the new transformation, parks the player
	/// vehicle and opens the transformation stat scope, then wipes enemies and projectiles and
	/// non-currency pickups.
	/// </summary>
	public void TransformationSpawned(VehicleModel model)
	{
		if (TransformationVehicle != null)
		{
			vehicles.Release(TransformationVehicle);
		}

		TransformationVehicle = model;
		// The inactive player vehicle is kept so TransformationDestroyed can switch it back on.
		PlayerVehicle.IsActive = false;
		Player.Stats.Add(StatType.Transformations, 1);
		Player.Stats.AddScope(StatScopeType.Transformation);
		Player.Stats.AddTag(MissionTagType.InTransformation);

		ScreenWipe(ActiveVehicle, true);
		DestroyProjectiles();
		DestroyPickups(includeCurrencyPickups: false);
	}

	/// <summary>
	/// Handler for OnTransformationDestroyed. It pays bonus cash, wipes the screen and flashes it,
	/// then hands control back to the player vehicle if this was the live transformation.
	/// </summary>
	public void TransformationDestroyed(VehicleModel model)
	{
		// ActiveVehicle is still the transformation here. Example: a cash modifier of 1.5 and 40
		// soft currency earned in the transformation scope give floor(0.5 * 40) = 20; a modifier
		// at or below 1 gives 0.
		var cashModifier = Mathf.Max(0, ActiveVehicle.Buffs.CashModifier - 1.0f);
		var bonusCurrency = Mathf.FloorToInt(cashModifier * Player.Stats.Get(StatType.SoftCurrency1Earned, StatScopeType.Transformation));

		if (bonusCurrency > 0)
		{
			SessionResources.Add(ResourceType.SoftCurrency1, bonusCurrency);
			Debug.LogFormat("Added {0} extra cash!", bonusCurrency);

		}

		ScreenWipe(ActiveVehicle, true);
		DestroyProjectiles();
		DestroyPickups(includeCurrencyPickups: false);

		OnScreenFlash.Fire();

		// Cleared only for the current transformation, so a stale model leaves the player vehicle
		// inactive.
		if (TransformationVehicle == model)
		{
			TransformationVehicle = null;
			PlayerVehicle.IsActive = true;
		}
	}

	public void BossSpawned(VehicleModel model)
	{
		BossVehicle = model;
	}

	/// <summary>
	/// Clears the boss. For a league promotion boss it also flags the kill on the profile and
	/// session, saves, requests the next tier and ends the stage. BossesKilled counts every boss.
	/// </summary>
	public void BossDefeated(VehicleModel model)
	{
		BossVehicle = null;

		if (IsLeaguePromotionBoss)
		{
			Player.LeagueBossKilled = true;
			LeagueBossKilled = true;
			LeagueBossKilledThisSession = true;
			LeaguePromotionBossDefeated = true;
			Player.Stats.Add(StatType.LeagueBossesKilled, 1);
			Player.UpdateScoreStats(TotalScore);
			Player.MarkDirty(true, false);
			// Asks for the tier above the current one.
			App.Instance.Network.RequestLeaguePromotion(Player.LeagueTier + 1);

			StartStageEndFlow();
		}

		Player.Stats.Add(StatType.BossesKilled, 1);
	}

	private void StartStageEndFlow()
	{
		ActiveVehicle.Buffs.AddBuff(GameConfigHandler.Instance.GlobalConfig.EndLevelInvulnerableBuff);

		State = GameState.StageComplete;
	}

	/// <summary>
	/// Builds a vehicle with a controller, which is new for the player and pooled for AI. The order
	/// is model init, then session init, then controller init, and the vehicle joins Vehicles
	/// before OnVehicleCreated fires.
	/// </summary>
	public VehicleModel CreateVehicleModel(bool isPlayer, bool isTransformation, VehicleProfileTO profile)
	{
		IVehicleController controller;
		// The player controller reads InputController, so that field must be set before spawning.
		if (isPlayer)
		{
			controller = new PlayerVehicleController(InputController);
		}
		else
		{
			controller = aiVehicleControllers.GetOrCreate();
		}

		var vehicle = vehicles.GetOrCreate();
		vehicle.InitModel(profile, controller);
		vehicle.Init(this, isPlayer, isTransformation);
		controller.Init(this, vehicle);

		Player.Stats.AddTag(vehicle.Template.missionTag);

		Vehicles.Add(vehicle);

		OnVehicleCreated.Fire(vehicle);

		return vehicle;
	}

	/// <summary>
	/// Removes a vehicle from the race and recycles what it owns. A transformation first hands back
	/// to the player vehicle through the two commands and closes its stat scope.
	/// </summary>
	public void DestroyVehicleModel(VehicleModel model)
	{
		// OnTransformationDestroyed runs while TransformationVehicle still points at this model.
		// OnPlayerSpawned with the existing player vehicle then only clears the in-transformation
		// tag.
		if (model == TransformationVehicle)
		{
			OnTransformationDestroyed.Fire(model);
			OnPlayerSpawned.Fire(PlayerVehicle);
			Player.Stats.RemoveScope(StatScopeType.Transformation);
		}
		Player.Stats.RemoveTag(model.Template.missionTag);
		
		// Drones and destroy events are handled only when the vehicle was live, so a second call
		// fires nothing again.
		if (Vehicles.Remove(model))
		{
			for (int i = 0; i < model.Drones.Length; i++)
			{
				if (model.Drones[i] != null)
				{
					DestroyDroneModel(model.Drones[i]);
				}
			}

			model.OnDestroyed.Fire(model);
			OnVehicleDestroyed.Fire(model);
		}
		
		var controller = model.Controller as AIVehicleController;
		if (controller != null)
		{
			aiVehicleControllers.Release(controller);
			model.Controller = null;
		}

		// The player vehicle stays out of the pool here; PlayerSpawned releases it when a
		// replacement arrives.
		if (model != PlayerVehicle)
		{
			vehicles.Release(model);
		}
	}

	/// <summary>
	/// Defers release of every pickup, optionally keeping currency pickups. Currency is judged by
	/// the first level's resource amount being above 0.
	/// </summary>
	private void DestroyPickups(bool includeCurrencyPickups = true)
	{
		var index = 0;
		while((Pickups.Count - index) > 0)
		{
			if (Pickups[index] == null)
			{
				Pickups.RemoveAt(index);
				continue;
			}
			// A kept pickup advances the index. A destroyed one leaves it, because
			// DestroyPickupModel removes that entry and shifts the next one into its place.
			if (!includeCurrencyPickups && Pickups[index].Definition.pickupLevels[0].resource != null && Pickups[index].Definition.pickupLevels[0].resource.amount > 0)
			{
				index++;
				continue;
			}

			// Deferred release: the model stays out of the pool until DestroyDeferred.
			DestroyPickupModel(Pickups[index], true);
		}
	}

	private void DestroyProjectiles()
	{
		for (int i = Projectiles.Count - 1; i >= 0; i--)
		{
			var projectile = Projectiles[i];
			DestroyProjectileModel(projectile, false);
		}
	}

	/// <summary>
	/// Takes a drone and controller from the pools, binds the drone to its parent slot and counts a
	/// drone use in the player's stats.
	/// </summary>
	public DroneModel CreateDroneModel(DroneProfileTO profile, VehicleModel parent, int slot)
	{
		var controller = droneControllers.GetOrCreate();
		var drone = drones.GetOrCreate();

		drone.InitModel(profile, controller);
		drone.Init(this, parent, slot);

		controller.Init(this, drone);

		Drones.Add(drone);

		OnDroneCreated.Fire(drone);
		Player.Stats.Add(StatType.DroneUses, 1);

		return drone;
	}

	/// <summary>
	/// Fires both destroy notifications before releasing the controller and the drone, so listeners
	/// still see a bound model.
	/// </summary>
	public void DestroyDroneModel(DroneModel model)
	{
		Drones.Remove(model);

		model.OnDestroyed.Fire();
		OnDroneDestroyed.Fire(model);

		droneControllers.Release(model.Controller);
		model.Controller = null;

		drones.Release(model);
	}

	/// <summary>
	/// A null template is only logged; the pickup is still built with it.
	/// </summary>
	public PickupModel CreatePickupModel(PickupTemplate template)
	{
		if (template == null)
		{
			Debug.Log("CreatePickupModel: ERROR HAPPENS, definition == null.");
		}
		var controller = pickupControllers.GetOrCreate();
		var pickup = pickups.GetOrCreate();

		pickup.InitModel(template, controller);
		pickup.Init();
		controller.Init(this, pickup);

		Pickups.Add(pickup);

		OnPickupCreated.Fire(pickup);

		return pickup;
	}

	/// <summary>
	/// Always removes the pickup from Pickups and fires the event. With defer, release waits for
	/// DestroyDeferred; without it, release is immediate and the model is dropped from the deferred
	/// list so it can't be released twice.
	/// </summary>
	public void DestroyPickupModel(PickupModel model, bool defer)
	{
		Pickups.Remove(model);

		OnPickupDestroyed.Fire(model);

		if (defer)
		{
			pickupsDestroyed.Add(model);
		}
		else
		{
			pickupsDestroyed.Remove(model);
			ReleasePickup(model);
		}
	}

	/// <summary>
	/// Returns the controller (when present) and then the model to their pools, and clears the
	/// reference.
	/// </summary>
	private void ReleasePickup(PickupModel model)
	{
		if (model.Controller != null)
		{
			pickupControllers.Release(model.Controller);
			model.Controller = null;
		}

		pickups.Release(model);
	}

	public ObstacleModel CreateObstacleModel(ObstacleTemplate template)
	{
		var controller = obstacleControllers.GetOrCreate();
		var obstacle = obstacles.GetOrCreate();

		obstacle.InitModel(template, controller);
		obstacle.Init(this);
		controller.Init(this, obstacle);
		Obstacles.Add(obstacle);

		OnObstacleCreated.Fire(obstacle);

		return obstacle;
	}

	public void DestroyObstacleModel(ObstacleModel model)
	{
		Obstacles.Remove(model);

		OnObstacleDestroyed.Fire(model);

		obstacleControllers.Release(model.Controller);
		model.Controller = null;

		obstacles.Release(model);
	}

	/// <summary>
	/// Builds a projectile from the weapon's projectile template. Its controller reads
	/// InputController, and the heading is kept as both a vector and an angle.
	/// </summary>
	public void CreateProjectileModel(WeaponSystem source, WeaponTemplate weapon, Buffable buffs, float position, float distance, Vector2 direction, float randomNumber, TargetType targetType)
	{
		var controller = projectileControllers.GetOrCreate();
		controller.InitModel(InputController);

		var result = projectiles.GetOrCreate();
		result.InitModel(weapon.projectile, controller);
		result.Init(source, weapon, buffs, randomNumber, targetType);

		result.Runner.Position = position;
		result.Runner.Distance = distance;

		result.Direction = direction;
		// Angle in degrees from straight up: direction (0, 1) gives 0 and (1, 0) gives -90.
		result.Angle = (Mathf.Atan2(-direction.x, direction.y) * 57.29578f);

		result.Controller.Init(this, result);

		// Fired before the projectile is added, so listeners won't yet find it in Projectiles.
		OnProjectileCreated.Fire(result);

		Projectiles.Add(result);
	}

	/// <summary>
	/// The event fires and a deferred model is queued only if it was live. Without defer, the model
	/// is released even if it was already removed, and is dropped from the deferred list first.
	/// </summary>
	public void DestroyProjectileModel(ProjectileModel model, bool defer)
	{
		if (Projectiles.Remove(model))
		{
			OnProjectileDestroyed.Fire(model);

			if (defer)
			{
				projectilesDestroyed.Add(model);
			}
		}
		

		if (!defer)
		{
			projectilesDestroyed.Remove(model);
			ReleaseProjectile(model);
		}
	}

	private void ReleaseProjectile(ProjectileModel model)
	{
		if (model.Controller != null)
		{
			projectileControllers.Release(model.Controller);
			model.Controller = null;
		}

		projectiles.Release(model);
	}

	/// <summary>
	/// Example: base health 10 with AbsolutePower, power 5 and multiplier 1.2 gives 60. Health
	/// types not listed return the input unchanged.
	/// </summary>
	public float GetScaledHealth(float health, HealthType healthType)
	{
		switch (healthType)
		{
			case HealthType.AbsolutePower:
				health *= ActiveVehicle.Power * EnemyPowerMultiplier;
				break;
			case HealthType.DPSMultiplier:
				health *= ActiveVehicle.DPS;
				break;
		}
		return health;
	}

	public void CollisionBulletHitsVehicle(ProjectileModel bullet, VehicleModel vehicle, Vector3 point)
	{
		bullet.OnCollision(vehicle);
		vehicle.OnCollision(bullet);

		OnBulletHitsVehicle.Fire(new CollisionEvent(bullet, vehicle, point));
	}

	/// <summary>
	/// Only the first vehicle is notified; the second learns of the hit only through the command.
	/// </summary>
	public void CollisionVehicleHitsVehicle(VehicleModel firstVehicle, VehicleModel secondVehicle, Vector3 point)
	{
		firstVehicle.OnCollision(secondVehicle);

		OnVehicleHitsVehicle.Fire(new CollisionEvent(firstVehicle, secondVehicle, point));
	}

	public void CollisionObstacleHitsVehicle(ObstacleModel obstacle, VehicleModel vehicle, Vector3 point)
	{
		obstacle.OnCollision(vehicle);
		vehicle.OnCollision(obstacle);

		OnObstacleHitsVehicle.Fire(new CollisionEvent(obstacle, vehicle, point));
	}

	public void CollisionPickupHitsVehicle(PickupModel pickup, VehicleModel vehicle, Vector3 point)
	{
		pickup.OnCollision(vehicle);
		vehicle.OnCollision(pickup);

		OnPickupHitsVehicle.Fire(new CollisionEvent(pickup, vehicle, point));
	}

	/// <summary>
	/// Picks one item at random in proportion to its weight, enumerating the items twice. Example:
	/// weights 1 and 3 give a roll in 0 to 4; below 1 picks the first, otherwise the second.
	/// </summary>
	public static T SelectWeighted<T>(IEnumerable<T> items, Func<T, float> getWeighting)
		where T : class
	{
		T result = null;
		var totalWeighting = 0.0f;
		foreach (var item in items)
		{
			totalWeighting += getWeighting(item);
		}

		// The float Range includes its top value, so a roll equal to the total matches no item and
		// returns null. An empty set or all-zero weights also gives null.
		var rand = UnityEngine.Random.Range(0.0f, totalWeighting);
		totalWeighting = 0.0f;

		foreach (var item in items)
		{
			totalWeighting += getWeighting(item);
			if (rand < totalWeighting)
			{
				result = item;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Index-based version with an optional filter; items failing the predicate add no weight and
	/// can't be picked. getItem may be called more than once per index.
	/// </summary>
	public static T SelectWeighted<T>(int length, Func<int, float> getWeighting, Func<int, T> getItem, Predicate<T> pred = null)
		where T : class
	{
		T result = null;
		var totalWeighting = 0.0f;
		for (int i = 0; i < length; i++)
		{
			if (pred == null || pred(getItem(i)))
			{
				totalWeighting += getWeighting(i);
			}
		}

		var rand = UnityEngine.Random.Range(0.0f, totalWeighting);
		totalWeighting = 0.0f;

		for (int i = 0; i < length; i++)
		{
			if (pred == null || pred(getItem(i)))
			{
				totalWeighting += getWeighting(i);
				if (rand < totalWeighting)
				{
					result = getItem(i);
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Lazy pass-through of rewards that replaces each end-of-race buff reward with the currency
	/// rewards its bonus gives, using the session's totals at the time of enumeration.
	/// </summary>
	public IEnumerable<Reward> EnumerateAndExpandRewards(IEnumerable<Reward> rewardsIn)
	{
		foreach (var reward in rewardsIn)
		{
			if (reward is PlayerBuffReward && (reward as PlayerBuffReward).PlayerBuff.IsEndOfRaceBuff())
			{
				var buffReward = reward as PlayerBuffReward;
				var bonusResources = SessionResources.ComputeBonusResources(buffReward.PlayerBuff);
				foreach (var bonusResource in bonusResources)
				{
					var bonusResourceReward = new CurrencyReward
					{
						Id = buffReward.Id + "-" + ServerTime.Instance.GetCurrentTime().Ticks,
						Currency = bonusResource
					};
					yield return bonusResourceReward;
				}
			}
			else
			{
				yield return reward;
			}
		}
	}

	public void TrackSpawnedObstacleSequence(ObstacleSequenceTemplate template)
	{
		LastObstacleSpawned = template.id;
		LastObstacleSpawnTime = DriveTime;
	}

	/// <summary>
	/// Claims due dodges only; deltaTime is not used.
	/// </summary>
	public void Tick(float deltaTime)
	{
		CheckDodgeProgress();
	}

	/// <summary>
	/// Releases every model that was destroyed with defer set, then empties both queues. Run it
	/// once the frame's iteration over the live lists is over.
	/// </summary>
	public void DestroyDeferred()
	{
		foreach (var projectile in projectilesDestroyed)
		{
			ReleaseProjectile(projectile);
		}

		foreach (var pickup in pickupsDestroyed)
		{
			ReleasePickup(pickup);
		}

		projectilesDestroyed.Clear();
		pickupsDestroyed.Clear();
	}

	/// <summary>
	/// A beaten rival's league entry and the XP credited for it.
	/// </summary>
	public class RivalBeaten
	{
		public LeagueRoomEntryModel EntryModel;
		public int XP;
	}
}
