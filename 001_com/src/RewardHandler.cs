/*
 * Turns profile events into queued dialog sequences. Init subscribes one handler per event type on
 * the current profile bus. Each handler checks AreNotificationsSuppressed and then hands a
 * coroutine and its arguments to App.Instance.SequenceRunner, or to TutorialSequenceRunner for
 * tutorial phases. Each coroutine opens a dialog from a Resources prefab and yields until it
 * reports closed, so the runner is held on that dialog. Chest and server-reward events use
 * InsertAppend rather than QueueAppend, and both end in OpenChestRewardDialog_Sequence, which
 * picks the reward dialog from the chest template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UI.Common;
using UI.GachaMachine.GachaScene;
using UI.Video;
using UI.Tutorial;
using UnityEngine;
using Type = com.torvinex.pangolin.config.ResourceType;
using RootUIState = com.torvinex.pangolin.config.UIStates;

public class RewardHandler
{
	public App App { get; private set; }
	public PlayerProfileUtil PlayerUtil { get; private set; }

	/// <summary>
	/// App and PlayerUtil are stored before any listener is registered, because every handler and
	/// sequence reads them.
	/// </summary>
	public void Init(App app)
	{
		App = app;
		PlayerUtil = App.ProfileUtil;

		PlayerUtil.CurrentProfileBus.AddListener<VehicleAvailableEvent>(OnVehicleAvailable);
		PlayerUtil.CurrentProfileBus.AddListener<DroneUnlockedEvent>(OnDroneUnlocked);
		PlayerUtil.CurrentProfileBus.AddListener<DroneRankedUpEvent>(OnDroneRankedUp);
		PlayerUtil.CurrentProfileBus.AddListener<LeaguePromotionEvent>(OnLeaguePromotion);
		PlayerUtil.CurrentProfileBus.AddListener<TutorialStartedEvent>(OnTutorialStarted);
		PlayerUtil.CurrentProfileBus.AddListener<AdEventEvent>(OnAdEvent);
		PlayerUtil.CurrentProfileBus.AddListener<ChestAwardingEvent>(OnChestAwarding);
		PlayerUtil.CurrentProfileBus.AddListener<ServerRewardClaimCompleteEvent>(OnServerRewardsClaimed);
		PlayerUtil.CurrentProfileBus.AddListener<TutorialPhaseEvent>(OnTutorialPhase);
		PlayerUtil.CurrentProfileBus.AddListener<LevelUpEvent>(OnLevelUp);
	}

	private bool _suppressNotifications = false;
	/// <summary>
	/// The list is public so other code can add predicates; any predicate returning true hides
	/// every notification handled here.
	/// </summary>
	public readonly List<Func<bool>> NotificationSuppressants = new List<Func<bool>>();

	public void SetSuppressNotifications(bool value)
	{
		_suppressNotifications = value;
	}

	/// <summary>
	/// The flag is checked first, then each predicate in list order, stopping at the first true. An
	/// empty list with the flag off yields false.
	/// </summary>
	private bool AreNotificationsSuppressed()
	{
		if (_suppressNotifications)
		{
			return true;
		}
		foreach (var notificationSuppressant in NotificationSuppressants)
		{
			if (notificationSuppressant.Invoke())
			{
				return true;
			}
		}
		return false;
	}

	private void OnLevelUp(LevelUpEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		// Records the level change in the static queue that OnLevelUp_Sequence checks before
		// opening a dialog; each level-up adds one entry and queues one sequence.
		LevelUpDialog.LevelEventQueue.Enqueue(new LevelUpDialog.LevelEvent() { FromLevel = e.OldLevel, ToLevel = e.NewLevel });

		App.Instance.SequenceRunner.QueueAppend<int, int>(OnLevelUp_Sequence, e.OldLevel, e.NewLevel);
	}

	private IEnumerator OnLevelUp_Sequence(int oldLevel, int newLevel)
	{
		// If the queue is empty by the time this sequence runs, no dialog opens and the sequence
		// ends at once.
		if (LevelUpDialog.LevelEventQueue.Count > 0)
		{
			LevelUpDialog dialog = App.Instance.RootUI.AddDialogPrefab<LevelUpDialog>(Resources.Load<LevelUpDialog>("UIPrefabs/LevelUpAlert"));

			while (!dialog.IsClosed)
				yield return null;
		}
	}

	private void OnTutorialPhase(TutorialPhaseEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		// Tutorial phases raised while a game is active are dropped, not deferred.
		if (!App.Instance.IsGameActive)
		{
			App.Instance.TutorialSequenceRunner.QueueAppend<OnboardingFlowTemplate, TutorialPhaseTemplate, bool>(OnTutorialPhase_Sequence, e.OnboardingFlowTemplate, e.TutorialPhaseTemplate, e.Save);
		}
	}

	private IEnumerator OnTutorialPhase_Sequence(OnboardingFlowTemplate onboardingFlow, TutorialPhaseTemplate tutorialPhase, bool save)
	{
		if (!PlayerPrefKeys.TutorialValueCached)
			yield break;
		// Waits until the main SequenceRunner is idle, so queued alerts and reward dialogs finish
		// before the tutorial phase appears.
		while (App.Instance.SequenceRunner.HasAnythingToDo())
		{
			yield return null;
		}
		Debug.LogFormat("Started OnTutorialPhase_Sequence For {0}", tutorialPhase.id);

		var raycaster = App.Instance.RootUI.GetComponent<UnityEngine.UI.GraphicRaycaster>();

		// A phase with a required UI state waits until RootUI enters that state; None skips the
		// wait.
		if (tutorialPhase.requiredUIState != RootUIState.None)
		{
			while (App.Instance.RootUI.ActiveUIState != tutorialPhase.requiredUIState)
				yield return null;
		}
		BaseDialog currentDialog = App.Instance.RootUI.Dialogs.CurrentDialog as BaseDialog;
		// Input through the root raycaster is turned off only while a transition of the top dialog
		// is being waited on, but it is turned back on below whenever the raycaster exists.
		if (currentDialog != null)
		{
			while (currentDialog.IsTransitioning)
			{
				if (raycaster != null)
				{
					raycaster.enabled = false;
				}
				yield return null;
			}
		}

		TutorialPhaseDialog tutorialPhaseDialog = App.Instance.RootUI.AddDialogPrefab<TutorialPhaseDialog>(Resources.Load<TutorialPhaseDialog>(tutorialPhase.uiPrefab));
		tutorialPhaseDialog.Init(onboardingFlow, tutorialPhase, save);

		if (raycaster != null)
		{
			raycaster.enabled = true;
		}

		PangolinAnalytics.TrackTutorial(onboardingFlow.id, ArrayUtils.IndexOf(onboardingFlow.tutorialPhases, tutorialPhase), tutorialPhase.id);
		// The null check also ends the wait if the dialog object has been destroyed, since Unity's
		// comparison treats destroyed objects as null.
		while (tutorialPhaseDialog != null && !tutorialPhaseDialog.IsClosed)
		{
			yield return null;
		}
	}

	private void OnChestAwarding(ChestAwardingEvent e)
	{
		// Rewards that WouldHaveAnyEffect reports as changing nothing open no dialog, and chests
		// awarded during an active game are dropped. The player level is read when the event
		// fires, not when the sequence runs. useConfirmButton is set when the award was not
		// started by the user.
		if (!AreNotificationsSuppressed() &&
			App.Instance.Profile.WouldHaveAnyEffect(e.Rewards))
		{
			if (!App.Instance.IsGameActive)
			{
				App.Instance.SequenceRunner.InsertAppend<ChestTemplate, Reward[], int, bool>(OpenChestRewardDialog_Sequence, e.ChestTemplate, e.Rewards, PlayerUtil.Profile.Resources.Level, !e.UserInitiated);
			}
		}
	}

	private void OnAdEvent(AdEventEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		// Only entries with no event, main-menu entries, and interstitials outside an active game
		// pass. The template's IsInterstitial, not the entry's event type, then picks the
		// sequence.
		if (e.VideoEntry.Event == VideoEventType.None ||
			e.VideoEntry.Event == VideoEventType.OnMainMenu ||
			(e.VideoEntry.Event == VideoEventType.Interstitial && !App.Instance.IsGameActive)) //Only ever show ad on main menu
		{
			if (e.VideoEvent.IsInterstitial)
			{
				App.Instance.SequenceRunner.QueueAppend<VideoEntryTO, VideoEventTemplate>(OnInterstitialEvent_Sequence, e.VideoEntry, e.VideoEvent);
			}
			else
			{
				App.Instance.SequenceRunner.QueueAppend<VideoEntryTO, VideoEventTemplate>(OnVideoEvent_Sequence, e.VideoEntry, e.VideoEvent);
			}
		}
	}

	private IEnumerator OnInterstitialEvent_Sequence(VideoEntryTO entry, VideoEventTemplate template)
	{
		// The ad start is tracked even when WatchInterstitial reports nothing playing. A duration
		// of zero or less is sent as 0, so -5 becomes 0.
		bool playing = App.Instance.Profile.Videos.WatchInterstitial(out var sponsorAnim);
		PangolinAnalytics.TrackAdStart(AdsType.Interstitial, template.EventDuration <= 0 ? 0 : template.EventDuration, template.Reward?.id);
		if (playing)
		{
			// Keeps waiting until sponsorAnim is playing and no interstitial ad is playing.
			while (!sponsorAnim.IsPlaying() || App.Instance.Ads.IsPlayingAd(AdsType.Interstitial))
				yield return null;
		}
	}

	private IEnumerator OnVideoEvent_Sequence(VideoEntryTO entry, VideoEventTemplate template)
	{
		RootUI rootUi = App.Instance.RootUI;
		var videoPrompt = Resources.Load<VideoPromptDialog>("UIPrefabs/VideoAdPrompt");
		// The prompt goes on the overlay layer through AddPrefabToLayer, not AddDialogPrefab, and
		// gets Init with the root UI before Show.
		VideoPromptDialog videoAdDialog = rootUi.AddPrefabToLayer<VideoPromptDialog>(videoPrompt, rootUi.OverlayLayer);
		videoAdDialog.Init(rootUi);
		videoAdDialog.Show(entry, template);
		while (!videoAdDialog.IsClosed)
			yield return null;
	}

	private void OnVehicleAvailable(VehicleAvailableEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		App.Instance.SequenceRunner.QueueAppend<VehicleTemplate>(OnVehicleAvailable_Sequence, e.VehicleTemplate);
	}

	private IEnumerator OnVehicleAvailable_Sequence(VehicleTemplate vehicle)
	{
		// A vehicle in the player database gets the vehicle alert. Otherwise, with
		// FeatureFlags.Transformations on, a vehicle in the transformation database gets the
		// transform alert. Any other vehicle shows nothing.
		if (ArrayUtils.Contains(GameConfigHandler.Instance.Data.PlayerVehicleDatabase, vehicle))
		{
			VehicleUnlockedDialog dialog = App.Instance.RootUI.AddDialogPrefab<VehicleUnlockedDialog>(Resources.Load<VehicleUnlockedDialog>("UIPrefabs/VehicleAlert"));
			dialog.Set(vehicle);
			while (!dialog.IsClosed)
				yield return null;
		}
		else if (FeatureFlags.Transformations && ArrayUtils.Contains(GameConfigHandler.Instance.Data.TransformationVehicleDatabase, vehicle))
		{
			TransformUnlockedDialog dialog = App.Instance.RootUI.AddDialogPrefab<TransformUnlockedDialog>(Resources.Load<TransformUnlockedDialog>("UIPrefabs/TransformAlert"));
			dialog.Set(vehicle);
			while (!dialog.IsClosed)
				yield return null;
		}
	}

	private void OnTutorialStarted(TutorialStartedEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		App.Instance.SequenceRunner.QueueAppend<TutorialTemplate>(OnTutorialCommand_Sequence, e.TutorialTemplate);
	}

	private IEnumerator OnTutorialCommand_Sequence(TutorialTemplate template)
	{
		TutorialPromptDialog tutorialDialog = App.Instance.RootUI.AddDialogPrefab<TutorialPromptDialog>(Resources.Load<TutorialPromptDialog>("UIPrefabs/CharacterPrompt"));
		tutorialDialog.Show(template);

		while (!tutorialDialog.IsClosed)
			yield return null;
	}

	private void OnDroneUnlocked(DroneUnlockedEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		App.Instance.SequenceRunner.QueueAppend<DroneTemplate>(OnDroneUnlocked_Sequence, e.DroneTemplate);
	}

	private IEnumerator OnDroneUnlocked_Sequence(DroneTemplate drone)
	{
		DroneUnlockedDialog dialog = App.Instance.RootUI.AddDialogPrefab<DroneUnlockedDialog>(Resources.Load<DroneUnlockedDialog>("UIPrefabs/DroneAlert"));
		dialog.Set(drone, DroneUnlockedDialog.UnlockTypes.Unlocked);
		while (!dialog.IsClosed)
			yield return null;
	}

	private void OnDroneRankedUp(DroneRankedUpEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		App.Instance.SequenceRunner.QueueAppend<DroneTemplate, int>(OnDroneRankedUp_Sequence, e.DroneTemplate, e.stars);
	}

	private IEnumerator OnDroneRankedUp_Sequence(DroneTemplate drone, int stars)
	{
		DroneUnlockedDialog dialog = App.Instance.RootUI.AddDialogPrefab<DroneUnlockedDialog>(Resources.Load<DroneUnlockedDialog>("UIPrefabs/DroneAlert"));
		dialog.Set(drone, DroneUnlockedDialog.UnlockTypes.RankedUp, stars);
		while (!dialog.IsClosed)
			yield return null;
	}

	private void OnLeaguePromotion(LeaguePromotionEvent e)
	{
		if (AreNotificationsSuppressed()) return;

		App.Instance.Network.LeagueRoom.SetSeenLeagueScores(null);
		App.Instance.SequenceRunner.QueueAppend<int>(OnLeaguePromotion_Sequence, e.League);
	}

	private IEnumerator OnLeaguePromotion_Sequence(int toTier)
	{
		LeaguePromotionDialog promotionDialog = App.Instance.RootUI.AddDialogPrefab<LeaguePromotionDialog>(Resources.Load<LeaguePromotionDialog>("UIPrefabs/LeaguePromotionAlert"));
		// The dialog takes the tier minus one, so a promotion to league 3 calls Set(2).
		promotionDialog.Set(toTier - 1);

		while (!promotionDialog.IsClosed)
			yield return null;

		// The league view opens only after the promotion alert closes, and the sequence waits for
		// it to close too.
		LeagueViewDialog leagueViewDialog = App.Instance.RootUI.AddDialogPrefab<LeagueViewDialog>(Resources.Load<LeagueViewDialog>("UIPrefabs/LeagueViewMenu"));
		leagueViewDialog.PlayAnims();

		while (!leagueViewDialog.IsClosed)
			yield return null;
	}

	private void OnServerRewardsClaimed(ServerRewardClaimCompleteEvent e)
	{
		if (!AreNotificationsSuppressed() && App.Instance.Profile.WouldHaveAnyEffect(e.Rewards))
		{
			int playerLevelAtTimeOfReward = PlayerUtil.Profile.Resources.Level;
			App.Instance.SequenceRunner.InsertAppend<Reward[], int, bool>(OnServerRewardsClaimed_Sequence, e.Rewards, playerLevelAtTimeOfReward, !e.UserInitiated);
		}
	}

	private IEnumerator OnServerRewardsClaimed_Sequence(Reward[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		// Server rewards have no chest of their own, so the global ServerAwardedChestConfig
		// template decides which dialog opens.
		ChestTemplate chest = GameConfigHandler.Instance.Data.GlobalConfig.ServerAwardedChestConfig;
		IEnumerator chestSequence = OpenChestRewardDialog_Sequence(chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
		// Steps the nested coroutine by hand and passes on each value it yields, so this sequence
		// lasts exactly as long as the chest sequence.
		while (chestSequence.MoveNext())
			yield return chestSequence.Current;
	}

	/// <summary>
	/// Public and static, so it needs no handler instance. A non-empty chest.prefab wins and is
	/// loaded as CurrencyRewardDialog. Otherwise gacha box and gacha-any chests use the gacha
	/// dialog, and every other chest uses the default currency dialog.
	/// </summary>
	public static IEnumerator OpenChestRewardDialog_Sequence(ChestTemplate chest, Reward[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		{
			BaseDialog chestRewardDialog;
			if (!string.IsNullOrEmpty(chest.prefab))
			{
				chestRewardDialog = OpenChestRewardDialog<CurrencyRewardDialog>((chest.prefab), chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
			}
			else if (chest.chestType == ChestType.Gacha_Box || chest.chestType == ChestType.Gacha_Any)
			{
				chestRewardDialog = OpenChestRewardDialog<GachaRewardDialog>("UIPrefabs/GatchaRewardDialog", chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
			}
			else
			{
				chestRewardDialog = OpenChestRewardDialog<CurrencyRewardDialog>("UIPrefabs/CurrencyRewardDialog", chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
			}
			while (!chestRewardDialog.IsClosed)
			{
				yield return null;
			}
		}
		// After the reward dialog closes, the dialog now on top reapplies its UI state. Nothing
		// happens when no dialog remains or the top one is not a BaseDialog.
		if (App.Instance.RootUI.Dialogs.HasDialog)
		{
			BaseDialog currentDialog = App.Instance.RootUI.Dialogs.CurrentDialog as BaseDialog;
			if (currentDialog != null)
			{
				currentDialog.SetUIState();
			}
		}
	}

	private static T OpenChestRewardDialog<T>(string resourcePath, ChestTemplate chest, Reward[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton) where T : BaseDialog, IChestRewardDialog
	{
		// Reward dialogs go on the transition layer. T must be a BaseDialog, so callers can poll
		// IsClosed, and an IChestRewardDialog, which supplies Show.
		T dialog = App.Instance.RootUI.AddPrefabToLayer<T>(Resources.Load<T>(resourcePath), App.Instance.RootUI.TransitionLayer);
		dialog.Show(chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
		return dialog;
	}
}
