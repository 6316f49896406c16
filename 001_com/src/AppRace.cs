using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using UnityEngine;

/// <summary>
/// The race, as App hosts it: StartNewGame closes the menus behind the screen transition and sets
/// up a GameSessionModel with its strategies, trackers, views and HUDs; App then ticks it every
/// frame. A tap on the StartingHUD starts the driving. When the player's vehicle is destroyed a
/// continue is offered for its cost; when the race is finished, what it earned goes into the profile,
/// the results show and then the main menu opens again.
/// </summary>
public partial class App
{
	public const string StartingHUDPrefab = "UIPrefabs/StartingHUD";
	public const string StageClearedHUDPrefab = "UIPrefabs/StageClearedHUD";
	public const string ResultsPrefab = "UIPrefabs/Results";
	/// <summary>The overlays shown over a race: a boss comes, the league's boss comes, a transformation begins, it ends.</summary>
	public static readonly string[] OverlayPrefabs = { "UIPrefabs/BossOverlay", "UIPrefabs/LeagueBossOverlay", "UIPrefabs/TransformationOverlay", "UIPrefabs/TransformationEndOverlay" };
	public const string TransitionPrefab = "UIPrefabs/Transition";

	/// <summary>Every DifficultyStepDistance of road the enemies grow stronger and the road faster, by the zone's factors.</summary>
	public const float DifficultyStepDistance = 1000f;
	/// <summary>The road travelled before the race moves on to its next zone.</summary>
	public const float ZoneStepDistance = 15000f;

	/// <summary>The race being played, or null.</summary>
	public GameSessionModel GameSession { get; private set; }

	private IInputController raceInput;
	private ViewManager raceViews;
	private readonly List<BaseHUD> raceHUDs = new List<BaseHUD>();
	private readonly List<OverlayWidget> raceOverlays = new List<OverlayWidget>();
	private BaseResults raceResults;
	private BasicDialog continueDialog;
	private PlayerBuffTemplate[] raceBuffs;
	private bool boostsUsed;

	/// <summary>Starts a race; overrides, when given, replace the usual settings.</summary>
	public void StartNewGame(RaceSettingOverrides overrides)
	{
		if (IsGameActive)
		{
			return;
		}
		if (RootUI.Transitions == null)
		{
			RootUI.Transitions = RootUI.AddPrefabToLayer(Resources.Load<UIAnimSequenceTransition>(TransitionPrefab), RootUI.TransitionLayer);
		}
		RootUI.Transitions.FadeIn();
		foreach (var dialog in RootUI.Dialogs.All)
		{
			dialog.Close();
		}

		var profile = Profile;
		var balance = GameConfigHandler.Instance.BalanceConstants;
		profile.Stats.AddScope(StatScopeType.Race);
		// The first transformation comes after a random stretch of this race's road.
		profile.Stats.Add(StatType.DistanceToTransformation, (long)Random.Range((float)balance.TransformationMinSpawnInterval, balance.TransformationMaxSpawnInterval));
		raceBuffs = profile.Buffs.GetActiveBuffs();
		boostsUsed = false;
		var session = new GameSessionModel(profile, raceBuffs, overrides);
		GameSession = session;
		session.InputController = raceInput = new TouchInputController();
		session.PickupSpawnStrategy = new PickupSpawnerStrategy();
		session.PickupSpawnStrategy.Init(session, CoroutineRunner);
		raceViews = new GameObject("Race", typeof(ViewManager)).GetComponent<ViewManager>();
		raceViews.transform.SetParent(transform, false);
		raceViews.Init(session);
		// The player's vehicle comes before the zone: the zone's enemies are filtered by restrictions
		// that read it.
		session.SpawnPlayer();
		session.WorldBuilderStrategy = new WorldBuilderStrategy();
		session.WorldBuilderStrategy.Init(session, CoroutineRunner);
		session.ScoreTracking = new ScoreTracker();
		session.ScoreTracking.Init(session);
		session.RivalTracking = new RivalTracker();
		session.RivalTracking.Init(session, Network.LeagueRoom.Entries);
		session.AIVehicleSpawnStrategy = new AIVehicleSpawnStrategy();
		session.AIVehicleSpawnStrategy.Init(session);
		session.SpeedDifficultyMultiplier = 1f;
		session.SpeedDifficultyScaling = 0f;
		session.EnemyDifficultyScaling = 1f;
		session.EnemyPowerMultiplier = 1f;
		session.VehicleWeightingScale = 1f;
		session.SessionResources.EventBus.AddListener<ResourceAddedEvent>(SessionResourceAdded);
		raceHUDs.Add(RootUI.AddPrefabToLayer(Resources.Load<StartingHUD>(StartingHUDPrefab), RootUI.UnderlayLayer));
		raceHUDs.Add(RootUI.AddPrefabToLayer(Resources.Load<StageClearedHUD>(StageClearedHUDPrefab), RootUI.UnderlayLayer));
		foreach (var hud in raceHUDs)
		{
			hud.Init(session);
		}
		foreach (var path in OverlayPrefabs)
		{
			var overlay = RootUI.AddPrefabToLayer(Resources.Load<OverlayWidget>(path), RootUI.UnderlayLayer);
			overlay.Init(session);
			raceOverlays.Add(overlay);
		}
		session.OnStateChanged.AddListener(RaceStateChanged);

		session.StartTime = Time.time;
		session.State = GameSessionModel.GameState.Starting;
		RootUI.Transitions.FadeOut();
		Logger.InfoCh("Race", "Race started: zone", session.ActiveZoneTemplate.id, "vehicle", session.PlayerVehicle.Template.id,
			"league room", session.LeagueRoom == null ? "none" : session.LeagueRoom.id, "- tap to drive");
	}

	/// <summary>What the race picks up is counted as earned, for the race and a transformation.</summary>
	private void SessionResourceAdded(ResourceAddedEvent added)
	{
		var stat = added.type == ResourceType.SoftCurrency1 ? StatType.SoftCurrency1Earned
			: added.type == ResourceType.PremiumCurrency ? StatType.PremiumCurrencyEarned : StatType.None;
		GameSession.Player.Stats.Add(stat, added.delta);
	}

	/// <summary>One frame of the race: difficulty and distance while it is played, then the road, the spawners, every model, the trackers and the views.</summary>
	private void TickRace(float deltaTime)
	{
		var session = GameSession;
		raceInput.Tick(deltaTime);
		if (session.State == GameSessionModel.GameState.Playing)
		{
			var vehicle = session.ActiveVehicle;
			session.DriveTime += deltaTime;
			session.BuffDifficultyBonus = vehicle.Buffs.DifficultyBonus;
			session.BuffDifficultyModifier = vehicle.Buffs.DifficultyModifier;
			var travelled = vehicle.FinalMoveSpeed * session.FinalDifficultyModifier * deltaTime;
			session.DistanceTravelled += travelled;
			session.DeltaTravelledAccumulator += travelled;
			var zone = session.ActiveZoneTemplate;
			while (session.DeltaTravelledAccumulator >= DifficultyStepDistance)
			{
				session.DeltaTravelledAccumulator -= DifficultyStepDistance;
				session.SpeedDifficultyScaling += zone.speedDifficultyIncreaseFactor;
				session.EnemyDifficultyScaling *= zone.enemyDifficultyFactor;
			}
			session.SpeedDifficultyMultiplier = 1f + session.SpeedDifficultyScaling;
			session.EnemyPowerMultiplier = session.EnemyDifficultyScaling;
			session.NextZoneTraveller = session.DistanceTravelled / ZoneStepDistance;
		}

		session.WorldBuilderStrategy.Tick(deltaTime);
		session.AIVehicleSpawnStrategy.Tick(deltaTime);
		session.PickupSpawnStrategy.Tick(deltaTime);
		TickEach(session.Vehicles, vehicle => vehicle.Controller, deltaTime);
		TickEach(session.Drones, drone => drone.Controller, deltaTime);
		TickEach(session.Projectiles, projectile => projectile.Controller, deltaTime);
		TickEach(session.Pickups, pickup => pickup.Controller, deltaTime);
		TickEach(session.Obstacles, obstacle => obstacle.Controller, deltaTime);
		session.Tick(deltaTime);
		session.ScoreTracking.Tick(deltaTime);
		session.RivalTracking.Tick(deltaTime);
		raceViews.Tick(deltaTime);
	}

	/// <summary>Ticks the controller of each model in the list, skipping those an earlier one took off it.</summary>
	private static void TickEach<T>(List<T> models, System.Func<T, ITickable> controllerOf, float deltaTime)
	{
		foreach (var model in models.ToArray())
		{
			if (models.Contains(model))
			{
				controllerOf(model).Tick(deltaTime);
			}
		}
	}

	private void RaceStateChanged(GameSessionModel.GameState state)
	{
		// The race went on without the offer (the boss fell to shots already fired).
		if (state != GameSessionModel.GameState.Continue && continueDialog != null)
		{
			continueDialog.Close();
		}
		switch (state)
		{
			case GameSessionModel.GameState.Playing:
				if (!boostsUsed)
				{
					// The boosts selected on the starting screen are used as the driving starts.
					boostsUsed = true;
					Profile.RaceBoosts.UseSelected();
					raceBuffs = Profile.Buffs.GetActiveBuffs();
				}
				Logger.InfoCh("Race", "Driving with", GameSession.ActiveVehicle.Template.id, "boosts:", string.Join(", ", raceBuffs.Select(b => b.Id)));
				break;
			case GameSessionModel.GameState.Continue:
				OfferContinue();
				break;
			case GameSessionModel.GameState.Finished:
				FinishRace();
				break;
		}
	}

	/// <summary>The continue offer: continuing costs GetCurrentContinueCost(); without enough, the shop opens.</summary>
	private void OfferContinue()
	{
		var cost = GameSession.GetCurrentContinueCost();
		Logger.InfoCh("Race", "The vehicle is destroyed at score", GameSession.TotalScore, "- continue for", cost.amount, cost.type, "?");
		var message = Lang.Tran("race-continue-prompt", "Amount", cost.amount.ToString(), "Continue the race for [Amount]?");
		BasicDialog.AppendSequence(new BasicDialog.Parameters(message, false, BasicDialog.DEFAULT_RESOURCE, dialog => continueDialog = dialog,
			new BasicDialog.Button { Text = Lang.Tran("race-continue-yes", "Continue"), Action = ContinueRace },
			new BasicDialog.Button { Text = Lang.Tran("race-continue-no", "No, finish"), Action = DeclineContinue, IsClose = true }));
	}

	private void ContinueRace()
	{
		if (GameSession == null || GameSession.State != GameSessionModel.GameState.Continue)
		{
			return;
		}
		var result = GameSession.ContinueRace(OpTypes.Real);
		Logger.InfoCh("Race", "Continue:", result);
		if (result == GameSessionModel.ContinueRaceResult.Error_CantAfford)
		{
			OpenShopMenu("continue");
		}
		else if (continueDialog != null)
		{
			continueDialog.Close();
		}
	}

	private void DeclineContinue()
	{
		if (GameSession != null && GameSession.State == GameSessionModel.GameState.Continue)
		{
			GameSession.State = GameSessionModel.GameState.Finished;
		}
	}

	/// <summary>
	/// What the race earned (what it picked up and its experience, with the share the end-of-race
	/// buffs the race began with add) goes into the profile, which is saved and sent; a race-limited
	/// buff has one race fewer. Then the results show.
	/// </summary>
	private void FinishRace()
	{
		var session = GameSession;
		var profile = session.Player;
		int xp = session.RivalTracking.TotalXP;
		session.SessionResources.Add(ResourceType.Xp, xp);
		foreach (var resource in session.SessionResources.All)
		{
			profile.Resources.Add(resource);
		}
		var buffRewards = raceBuffs.Where(b => b.IsEndOfRaceBuff()).Select(b => (Reward)new PlayerBuffReward { Id = b.Id, PlayerBuff = b });
		foreach (CurrencyReward bonus in session.EnumerateAndExpandRewards(buffRewards))
		{
			profile.Resources.Add(bonus.Currency);
		}
		profile.Buffs.UseRace();
		profile.UpdateScoreStats(session.TotalScore);
		profile.Stats.RemoveScope(StatScopeType.Race);
		profile.MarkDirty(true, true);
		Network.RefreshLeaderboardData();
		Logger.InfoCh("Race", "Race finished: score", session.TotalScore, "distance", Mathf.RoundToInt(session.DistanceTravelled),
			"xp", xp, "rivals passed", session.RivalsBeaten.Count, "soft currency", session.SessionResources.Get(ResourceType.SoftCurrency1),
			"premium currency", session.SessionResources.Get(ResourceType.PremiumCurrency));

		raceResults = RootUI.AddPrefabToLayer(Resources.Load<BaseResults>(ResultsPrefab), RootUI.OverlayLayer);
		raceResults.Init(session);
		raceResults.OnResultsComplete.AddListener(EndRace);
		raceResults.Activate();
		raceResults.Complete();
	}

	/// <summary>The race is taken down and the main menu opens again, after the pop-ups the race brought (a level-up).</summary>
	private void EndRace()
	{
		// What the race was doing no longer counts for missions.
		var stats = GameSession.Player.Stats;
		stats.RemoveTag(GameSession.ActiveZoneTemplate.missionTag);
		foreach (var vehicle in GameSession.Vehicles)
		{
			stats.RemoveTag(vehicle.Template.missionTag);
		}
		foreach (var buff in GameSession.ActiveVehicle.Buffs.GetActiveBuffs())
		{
			stats.RemoveTag(buff.Template.missionTag);
		}
		Destroy(raceResults.gameObject);
		Destroy(raceViews.gameObject);
		foreach (var hud in raceHUDs)
		{
			Destroy(hud.gameObject);
		}
		raceHUDs.Clear();
		foreach (var overlay in raceOverlays)
		{
			Destroy(overlay.gameObject);
		}
		raceOverlays.Clear();
		GameSession = null;
		SequenceRunner.QueueAppend(OpenMainMenu);
	}

	private IEnumerator OpenMainMenu()
	{
		Logger.InfoCh("Race", "Back to the main menu");
		RootUI.AddDialogPrefab(Resources.Load<MainMenu>(MainMenuPrefab));
		yield break;
	}
}
