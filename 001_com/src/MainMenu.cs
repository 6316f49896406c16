/*
 * Main menu dialog: it shows badge counts on the garage, drones, pickups and mission buttons, a
 * timed video-ad notification, and an alliance button visible only when FeatureFlags.Crews is on
 * and PlayerPrefKeys.IsHackerValue is off. Badge counts come from asking the profile and garage,
 * with OpTypes.Fake, whether each unlock or upgrade would report Purchased. These checks run once
 * in Start and again on every SaveEvent from the current profile bus. The video polling coroutine
 * runs on App.Instance rather than on this dialog, so OnDestroy stops it explicitly; button
 * handlers open dialogs or start a game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui.alliance;
using UnityEngine;

public class MainMenu : BaseDialog {

    public RoosterSymbol GarageRooster;
    public RoosterSymbol DronesRooster;
    public RoosterSymbol PickupsRooster;
    public RoosterSymbol MissionsRooster;
    public RoosterSymbol EventMissionsRooster;
    public List<StatEnabledSymbol> StatSymbols;
    public VideoNotification Notification;
    public Transform AllianceButtonContainer;
    /// <summary>
    /// Handle returned by App.Instance.StartCoroutine, kept so OnDestroy can stop the coroutine on
    /// that object.
    /// </summary>
    private Coroutine CheckVideoCoroutine;
    /// <summary>
    /// True while CheckVideoNotifications runs; keeps each save from starting a second copy.
    /// </summary>
    private bool CheckVideoNotificationsActive;

    protected override void Awake() {
        // The alliance button's visibility is set before base.Awake and refreshed on each
        // UserProfileReceived.
        RefreshAllianceButton();
        base.Awake();
    }

    /// <summary>
    /// These listeners are removed in OnDestroy. Each save reruns the badge, video and tutorial
    /// checks. Opening the menu may bring a video offer.
    /// </summary>
    protected override void Start() {
        base.Start();

        // Start also runs CheckVideoEvents, which OnSave does not; OnSave instead rechecks the
        // stat symbols.
        CheckRoosters();
        CheckVideoNotification();

        App.Instance.Profile.CheckTutorials();
        App.Instance.Profile.PostLoadProfileChecks();
        App.Instance.Profile.Videos.CheckVideoEvents();

        App.Instance.ProfileUtil.CurrentProfileBus.AddListener<SaveEvent>(OnSave);
        App.Instance.ProfileUtil.CurrentProfileBus.AddListener<UserProfileReceived>(OnUserProfileReceived);
    }

    void OnUserProfileReceived(UserProfileReceived obj) {
        RefreshAllianceButton();
    }

    private void RefreshAllianceButton() {
        // A null container means this menu has no alliance button, and nothing is changed.
        if (AllianceButtonContainer != null) {
            AllianceButtonContainer.gameObject.SetActive(FeatureFlags.Crews && !PlayerPrefKeys.IsHackerValue);
        }
    }

    public override void Init(RootUI rootUI) {
        base.Init(rootUI);
        this.RootUI.AddPrefabToUnderlay(Resources.Load<GameObject>("UIPrefabs/Background"));
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Skipped when App.Instance is null, so the bus and coroutine are not touched then.
        if (App.Instance != null) {
            App.Instance.ProfileUtil.CurrentProfileBus.RemoveListener<SaveEvent>(OnSave);
            App.Instance.ProfileUtil.CurrentProfileBus.RemoveListener<UserProfileReceived>(OnUserProfileReceived);
            // The coroutine runs on App.Instance, so without this it would keep running after the
            // menu is destroyed.
            App.Instance.StopCoroutine(CheckVideoCoroutine);
        }
    }

    private void OnSave(SaveEvent save) {
        CheckRoosters();
        CheckVideoNotification();

        App.Instance.Profile.CheckTutorials();
        App.Instance.Profile.PostLoadProfileChecks();
        StatSymbols.ForEach(s => s.CheckTest());
    }

    private void CheckRoosters() {
        var garageCount = HowManyGarageThingsCanIDo();
        // Only the garage badge shows a count; the drone and pickup badges are on or off with a
        // count of 0.
        GarageRooster.Setup(garageCount > 0, garageCount);
        DronesRooster.Setup(CanDoDroneThings(), 0);
        PickupsRooster.Setup(CanDoPickupThings(), 0);
        int missionCount;
        bool missionRooster = CanDoMissionThings(out missionCount, false);
        MissionsRooster.Setup(missionRooster, missionCount);
        // The event badge counts regular completed missions plus the event mission: two complete
        // active missions and a complete event mission give 2 on MissionsRooster and 3 on
        // EventMissionsRooster.
        missionRooster = CanDoMissionThings( out missionCount, true);
        EventMissionsRooster.Setup(missionRooster, missionCount);

        // The shop is refreshed with every badge recheck, so on Start and on each save.
        App.Instance.Profile.Shop.RefreshShop();

    }

    public override void CloseFromEscKey() {
        // Acts only when this menu is the current dialog, and only on Android or in the editor,
        // where it asks before quitting; elsewhere the key does nothing.
        if (App.Instance.RootUI.Dialogs.CurrentDialog == this) {
            if (Application.platform == RuntimePlatform.Android || Application.isEditor) {
                BasicDialog.Show(
                                 App.Instance.CoroutineRunner,
                                 Lang.Tran("quit-prompt", "Do you really want to exit the app?"),
                                 false,
                                 BasicDialog.DEFAULT_RESOURCE,
                                 new BasicDialog.Button() {
                                                              Action = () => Application.Quit(),
                                                              Text = Lang.Tran("quit-confirm", "Yes, exit")
                                                          },
                                 new BasicDialog.Button() {
                                                              IsClose = true,
                                                              Text = Lang.Tran("quit-cancel", "No, stay")
                                                          });
            }
        }
    }

    private void CheckVideoNotification() {
        if (!CheckVideoNotificationsActive) {
            // StartCoroutine runs the coroutine up to its first yield at once, so
            // CheckVideoNotificationsActive is already true when this returns.
            CheckVideoCoroutine = App.Instance.StartCoroutine(CheckVideoNotifications());
        }
    }

    /// <summary>
    /// The outer loop runs while the menu is open: refresh event durations, take the active entry,
    /// show it until no entry is active, then hide the notification and wait 5 seconds before
    /// looking again. The inner loop runs once per frame.
    /// </summary>
    private IEnumerator CheckVideoNotifications() {
        CheckVideoNotificationsActive = true;
        while (!IsClosed) {

            App.Instance.Profile.Videos.CheckAllEventDurations();

            VideoEntryTO activeEvent = App.Instance.Profile.Videos.ActiveVideoEntry;
            // Entries for OnRaceResults or without a timer are not shown here; activeEvent becomes
            // null and the notification is cleared.
            if (activeEvent == null || activeEvent.Event == VideoEventType.OnRaceResults || !activeEvent.HasTimer) {
                activeEvent = null;
            }
            VideoEventTemplate activeTemplate = activeEvent == null ? null : GameConfigHandler.Instance.Data.GetVideoEventDatabaseById(activeEvent.ActiveEvent);
            Notification.Set(activeEvent, 0);

            while (App.Instance.Profile.Videos.ActiveVideoEntry != null ) {
                // A changed entry is re-filtered and its template looked up again. While
                // activeEvent is null but an entry is still active, this test is true every frame,
                // so the entry is re-read each frame.
                if (activeEvent != App.Instance.Profile.Videos.ActiveVideoEntry) {
                    activeEvent = App.Instance.Profile.Videos.ActiveVideoEntry;
                    if (activeEvent == null || activeEvent.Event == VideoEventType.OnRaceResults || !activeEvent.HasTimer) {
                        activeEvent = null;
                    }
                    activeTemplate = activeEvent == null ? null : GameConfigHandler.Instance.Data.GetVideoEventDatabaseById(activeEvent.ActiveEvent);
                    Notification.Set(activeEvent, 0);
                }

                if (activeEvent != null) {

                    // Are ads available?
                    bool shouldEnableVideo = true;

                    // The ad type must match the template: interstitial templates need an
                    // interstitial ad, others a rewarded video; the player's video state must also
                    // be Idle.
                    shouldEnableVideo &= (activeTemplate.IsInterstitial && App.Instance.Ads.HasAdAvailable(AdsType.Interstitial)) ||
                                         (!activeTemplate.IsInterstitial && App.Instance.Ads.HasAdAvailable(AdsType.RewardedVideo));

                    shouldEnableVideo &= App.Instance.Profile.Videos.VideoState == PlayerAds.VideoStates.Idle;

                    // Check if the time ran out so we can hide the notification any second
                    if (activeEvent.HasTimer) {
                        string timeRemaining = Notification.GetTimeRemaining();
                        // A null remaining time means the timer ran out: the event is dropped,
                        // durations are rechecked, and visibility is left unchanged this frame.
                        if (timeRemaining != null) {
                            Notification.SetTimer(timeRemaining);
                        } else {
                            activeEvent = null;
                            App.Instance.Profile.Videos.CheckAllEventDurations();
                        }
                    }

                    if (activeEvent != null) {
                        // Visibility follows ad availability each frame, so the notification
                        // appears and disappears as ads load or the video state changes.
                        Notification.SetActive(shouldEnableVideo);
                    }
                }

                yield return null;
            }

            Notification.SetActive(false);
            yield return new WaitForSeconds(5);
        }
        CheckVideoNotificationsActive = false;
    }

    /// <summary>
    /// count is always assigned; only active missions with a complete entry count, plus the event
    /// mission when includeEventMission is set and it is complete.
    /// </summary>
    private bool CanDoMissionThings(out int count, bool includeEventMission) {
        PlayerProfile profile = App.Instance.Profile;
        count = 0;

        // Check current mission
        var activeMissions = profile.Missions.ActiveMissions;
        foreach (var activeMission in activeMissions) {
            if (activeMission.Entry.Complete) {
                 count++;
            }
        }

        if (includeEventMission)
        {
            if (profile.Events.ActiveMission != null && profile.Events.ActiveMission.Entry.Complete)
            {
                count++;
            }
        }

        return count > 0;
    }

    /// <summary>
    /// Returns true on the first Pickups-category upgrade for which either the unlock or the
    /// upgrade call, made with OpTypes.Fake, reports Purchased.
    /// </summary>
    private bool CanDoPickupThings() {
        PlayerProfile profile = App.Instance.Profile;
        PlayerUpgrades upgradeSet = GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet;
        foreach (var upgrade in upgradeSet.upgradeOptions) {
            if(upgrade.upgradeCategory == UpgradeCategoryType.Pickups){
                if (profile.UnlockUpgrade( upgradeSet, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased) {
                    return true;
                }

                if (profile.Upgrade( upgradeSet, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks each drone's own upgrades first, then the global upgrades in the Drones category; the
    /// first Purchased result from the OpTypes.Fake calls returns true.
    /// </summary>
    private bool CanDoDroneThings() {

        PlayerProfile profile = App.Instance.Profile;
        PlayerGarage garage = profile.Garage;

        foreach (DroneTemplate drone in GameConfigHandler.Instance.Data.DroneDatabase) {
            foreach (var upgrade in drone.upgradeOptions) {
                if (garage.UnlockDroneUpgrade( drone, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased) {
                    return true;
                }

                if (garage.UpgradeDrone( drone, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased) {
                    return true;
                }
            }
        }
        PlayerUpgrades upgradeSet = GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet;
        foreach (var upgrade in upgradeSet.upgradeOptions)
        {
            if (upgrade.upgradeCategory == UpgradeCategoryType.Drones)
            {
                if (profile.UnlockUpgrade(upgradeSet, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased)
                {
                    return true;
                }

                if (profile.Upgrade(upgradeSet, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Counts vehicles that UnlockVehicle reports as Success, upgrade actions for the current
    /// vehicle only, and unseen skins. One upgrade counts twice if both its unlock and upgrade
    /// report Purchased: one unlockable vehicle, one upgrade passing both checks and 2 unseen skins
    /// give 1 + 2 + 2 = 5.
    /// </summary>
    private int HowManyGarageThingsCanIDo() {
        PlayerGarage garage = App.Instance.Profile.Garage;
        int count = 0;

        //do we have one we can buy?
        foreach (VehicleTemplate vehicle in GameConfigHandler.Instance.Data.PlayerVehicleDatabase) {
            if (garage.UnlockVehicle( vehicle, OpTypes.Fake) == PlayerGarage.UnlockVehicleResult.Success) {
                count++;
            }

            // Upgrades are counted only for the vehicle whose id matches the current vehicle's
            // Template.
            if (garage.CurrentVehicle != null && garage.CurrentVehicle.Template == vehicle.id) {
                foreach (var upgrade in vehicle.upgradeOptions) {
                    if (garage.UnlockVehicleUpgrade( vehicle, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased) {
                        count++;
                    }

                    if (garage.UpgradeVehicle( vehicle, upgrade.upgradeType, OpTypes.Fake) == UpgradeState.Purchased) {
                        count++;
                    }
                }
            }
        }

        //do they have any new skins?
        count += App.Instance.Profile.Skins.UnseenSkins.Count();

        return count;
    }

    private void OnVehicleSelected(VehicleProfileTO vehicle) {

    }

    public void OnPlayButtonPressed() {
        App.Instance.StartNewGame( null );
    }

    /// <summary>
    /// The garage, drone, pickup, options, missions and league dialogs are each loaded through
    /// ResourceCache and added to RootUI as a new dialog.
    /// </summary>
    public void OnGarageButtonPressed() {
        App.Instance.RootUI.AddDialogPrefab<BaseDialog>(ResourceCache.Load<BaseDialog>("UIPrefabs/GarageMenu"));
    }

    public void OnDronesButtonPressed() {
        App.Instance.RootUI.AddDialogPrefab<BaseDialog>(ResourceCache.Load<BaseDialog>("UIPrefabs/DroneMenu"));
    }

    public void OnPickupsButtonPressed() {
        App.Instance.RootUI.AddDialogPrefab<BaseDialog>(ResourceCache.Load<BaseDialog>("UIPrefabs/PickupMenu"));
    }

    public void OnOptionsButtonPressed() {
        App.Instance.RootUI.AddDialogPrefab<BaseDialog>(ResourceCache.Load<BaseDialog>("UIPrefabs/OptionsMenu"));
    }

    public void OnMissionsButtonPressed() {
        App.Instance.RootUI.AddDialogPrefab<BaseDialog>(ResourceCache.Load<BaseDialog>("UIPrefabs/MissionsMenu"));
    }

    public void OnLeagueRoomInfoButtonPressed() {
        App.Instance.RootUI.AddDialogPrefab<BaseDialog>(ResourceCache.Load<BaseDialog>("UIPrefabs/LeagueViewMenu"));
    }

    public void OnShopButtonPressed() {
        App.Instance.OpenShopMenu("shop_button");
    }

    public void OnAllianceButtonPressed() {

        // Below the alliance minimum level a tutorial dialog opens instead; otherwise a network
        // connection is needed before any alliance dialog opens.
        if (App.Instance.Profile.Resources.Level < GameConfigHandler.Instance.Data.AllianceConfig.allianceMinimumLevel) {
            BaseDialog tutorialDialog = Resources.Load<BaseDialog>("UIPrefabs/TutorialPhase_Triptych_03");
            App.Instance.RootUI.AddDialogPrefab(tutorialDialog);
        } else {
            if (App.Instance.Network.State == NetworkManager.NetworkState.Connected) {

                // Members get InAllianceDialog, set up for their alliance once added; others get
                // NotInAllianceDialog. Offline players get an error dialog with the
                // alliance-offline-message key.
                if (App.Instance.Profile.Alliance.MyAlliance != null)
                {
                    BaseDialog prefab = Resources.Load<BaseDialog>("UIPrefabs/Alliance/InAllianceDialog");
                    BaseDialog instance = App.Instance.RootUI.AddDialogPrefab(prefab);
                    InAllianceDialog dialog = instance.GetComponent<InAllianceDialog>();
                    dialog.SetupMyAlliance();
                }
                else
                {
                    var resource = "UIPrefabs/Alliance/NotInAllianceDialog";
                    BaseDialog prefab = Resources.Load<BaseDialog>(resource);
                    App.Instance.RootUI.AddDialogPrefab(prefab);
                }
            }
            else
            {
                AllianceErrorDisplay.ShowErrorDialog("alliance-offline-message");
            }
        }
    }
}
