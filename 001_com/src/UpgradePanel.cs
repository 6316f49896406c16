/*
 * Fills a scroll list with upgrade rows for one category chosen in the inspector: a vehicle's
 * upgrades, the drone database, or player pickups plus optional transformation vehicles. The list
 * is rebuilt each time the panel is enabled, and for vehicles also whenever the selector focuses
 * another vehicle. Every row is wired to the shared help and refresh commands. Help requests type
 * the row's localized description into the help label, and save events fire the refresh command.
 * Drone unlock and rank-up events are batched into one sequence on the app's runner that scrolls
 * to each affected row, refreshes it and plays its effect, and save-driven refreshes are held back
 * until that sequence ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.util;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class UpgradePanel : IMonoBehaviour
{
    public enum UpgradePanelTypes
    {
        Vehicles,
        Drones,
        Pickups
    }

    /// <summary>
    /// Handed to every row through RegisterHelpRequest; fires with the config item whose
    /// description should be shown in the help label.
    /// </summary>
    public readonly Command<com.torvinex.pangolin.config.UpgradeItem> OnHelpRequest = new Command<com.torvinex.pangolin.config.UpgradeItem>();
    /// <summary>
    /// Shared by every row through RegisterRefreshRequest; fired after saves and at the end of a
    /// drone update sequence so rows can redraw.
    /// </summary>
    public readonly Command OnRefreshRequest = new Command();
    /// <summary>
    /// Rows created by the Set overloads. Refresh sorts them by Order, and ShowDroneDisplayUpdate
    /// searches them by drone id.
    /// </summary>
    public readonly List<UpgradeItem> UpgradeItems = new List<UpgradeItem>();
    public UpgradeItem UpgradeItemPrefab;
    public Transform Content;
    public ScrollRect ScrollRect;

    public UpgradePanelTypes UpgradePanelType;
    public VehicleSelector VehicleSelector;
    public DroneSelector DroneSelector;
    public Pop Pop;

    public Text HelpLabel;
    public Pop HelpPop;

    [SerializeField]
    private ShopItem loneShopItem;

    [SerializeField]
    private RoosterSymbol paintRooster;

    /// <summary>
    /// True while a drone update sequence is queued or running. It stops a second sequence from
    /// being queued and mutes save-driven refreshes until PerformContentUpdates finishes.
    /// </summary>
    [NonSerialized]
    private bool contentRefreshPaused;

    [Header("Drone Unlock Animation Options")]
    public float automaticScrollTime = 0.3f;

    public Ease automaticScrollEase = Ease.InOutSine;
    [NonSerialized]
    private List<DroneTemplate> dronesRequiringDisplayUpdates = new List<DroneTemplate>();

    protected override void Start()
    {
        base.Start();

        // Vehicle panels follow the selector's focus, and drone panels listen on the current
        // profile's bus for unlocks and rank-ups. Pickup panels rebuild only on enable.
        switch (UpgradePanelType)
        {
            case UpgradePanelTypes.Vehicles:
                VehicleSelector.OnVehicleFocused.AddListener(Set);
                break;
            case UpgradePanelTypes.Drones:

                App.Instance.ProfileUtil.CurrentProfileBus.AddListener<DroneUnlockedEvent>(OnDroneUnlocked, gameObject);
                App.Instance.ProfileUtil.CurrentProfileBus.AddListener<DroneRankedUpEvent>(OnDroneRankedUp, gameObject);
                break;
        }

        OnHelpRequest.AddListener(OnHelpRequested);

        // The lone shop slot stays hidden unless the shop has an active item flagged as a drone
        // menu item; when several are flagged, the first one is shown.
        if (loneShopItem)
        {
            var shop = App.Instance.Profile.Shop;
            var shopItem = shop.GetActiveShopItems().FirstOrDefault(s => s.IsDroneMenuItem);
            loneShopItem.gameObject.SetActive(shopItem != null);

            if (shopItem != null)
            {
                loneShopItem.Setup(shopItem, shop, "dronemenu");
            }
        }

        App.Instance.ProfileUtil.CurrentProfileBus.AddListener<SaveEvent>(OnSave, gameObject);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The rebuild runs as a coroutine, so the rows appear on a later frame than OnEnable.
        StartCoroutine(Refresh());

        // The paint badge is set up on every enable and again whenever a skin unlock event
        // arrives.
        if (paintRooster)
        {
            App.Instance.ProfileUtil.CurrentProfileBus.AddListener<SkinUnlockedEvent>(HandleSkinUnlocked, gameObject);

            SetupPaintRooster();
        }
    }

    private void SetupPaintRooster()
    {
        if (paintRooster)
        {
            // The badge is shown only when at least one skin is unseen, and it receives the unseen
            // count alongside that flag.
            var numUnseenSkins = App.Instance.Profile.Skins.UnseenSkins.Count();
            paintRooster.Setup(numUnseenSkins > 0, numUnseenSkins);
        }
    }

    private void HandleSkinUnlocked(SkinUnlockedEvent skinUnlockedEvent)
    {
        SetupPaintRooster();
    }

    private IEnumerator Refresh()
    {
        // Waits one frame before clearing and rebuilding the rows.
        yield return null;

        UpgradeItems.Clear();
        switch (UpgradePanelType)
        {
            case UpgradePanelTypes.Vehicles:
                Set(VehicleSelector.FocusedVehicle);
                break;
            case UpgradePanelTypes.Drones:
                Set(GameConfigHandler.Instance.Data.DroneDatabase);
                break;
            case UpgradePanelTypes.Pickups:
                Set(GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet);
                // Transformation vehicles are added with clear set to false, so they join the
                // pickup rows instead of replacing them, and the pop animation is not played a
                // second time.
                if (FeatureFlags.Transformations)
                {
                    Set(GameConfigHandler.Instance.Data.TransformationVehicleDatabase, false);
                }

                break;
        }

        // Order holds either a row index or a required player level, so locked rows fall in among
        // the others by level. List.Sort is not stable, so rows with equal Order can come out in
        // either order.
        UpgradeItems.Sort((a, b) => a.Order.CompareTo(b.Order));

        // Walking backwards and moving each row to the front leaves the rows at the start of
        // Content in ascending Order. For Orders 0, 2, 5, the row with 5 moves first, then 2 goes
        // ahead of it, then 0 ahead of both.
        for (int i = UpgradeItems.Count - 1; i >= 0; i--)
        {
            UpgradeItems[i].transform.SetAsFirstSibling();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Only the vehicle selector listener is removed here.
        switch (UpgradePanelType)
        {
            case UpgradePanelTypes.Vehicles:
                VehicleSelector.OnVehicleFocused.RemoveListener(Set);
                break;
        }
    }

    private void OnDroneUnlocked(DroneUnlockedEvent evt)
    {
        EnqueueContentUpdates(evt.DroneTemplate);
    }

    private void OnDroneRankedUp(DroneRankedUpEvent evt)
    {
        EnqueueContentUpdates(evt.DroneTemplate);
    }

    private void EnqueueContentUpdates(DroneTemplate drone)
    {
        // if not already queued with a display update
        if (drone != null && !dronesRequiringDisplayUpdates.Contains(drone))
        {
            dronesRequiringDisplayUpdates.Add(drone);
        }

        // When a sequence is already pending, the drone only joins the list. The running loop
        // re-reads Count on each pass, so the new drone is still shown in that same run.
        if (contentRefreshPaused)
        {
            return;
        }

        contentRefreshPaused = true;
        // QueueAppend places the sequence after whatever the runner already holds.
        App.Instance.SequenceRunner.QueueAppend(PerformContentUpdates);
    }

    private IEnumerator PerformContentUpdates()
    {
        // perform each display update
        for (var i = 0; i < dronesRequiringDisplayUpdates.Count; i += 1)
        {
            var drone = dronesRequiringDisplayUpdates[i];
            yield return ShowDroneDisplayUpdate(drone);
        }

        // The list is cleared only after every display has run. One refresh request then redraws
        // all rows, and the flag is lowered so saves refresh again.
        dronesRequiringDisplayUpdates.Clear();

        OnRefreshRequest.Fire();

        contentRefreshPaused = false;
    }

    private IEnumerator ShowDroneDisplayUpdate(DroneTemplate drone)
    {
        UpgradeItem upgradeItem = null;
        // The search covers all rows and keeps the last one whose drone id matches, because a
        // drone gets one row per upgrade option.
        for (int i = 0; i < UpgradeItems.Count; i++)
        {
            if (UpgradeItems[i].DroneTemplate.id == drone.id)
            {
                upgradeItem = UpgradeItems[i];
            }
        }

        // No display update for this drone for some reason, silently return
        if (upgradeItem == null)
        {
            yield break;
        }

        // The row is refreshed only after the scroll tween plus 0.1 s, so the change happens once
        // the row is on screen.
        ScrollToItem(upgradeItem, automaticScrollTime);
        yield return new WaitForSeconds(automaticScrollTime + 0.1f);

        upgradeItem.Refresh();
        // The upgrade effect plays only when the refreshed row's button is in its Upgrade state.
        if (upgradeItem.ButtonType == UpgradeItem.ButtonTypes.Upgrade)
        {
            upgradeItem.ShowUpgradeVfx();
        }
    }

    private void OnSave(SaveEvent obj)
    {
        // While drone displays are pending, save refreshes are skipped, since
        // PerformContentUpdates fires its own refresh when it ends.
        if (contentRefreshPaused)
        {
            return;
        }

        OnRefreshRequest.Fire();
    }

    public void Set(VehicleTemplate vehicle)
    {
        // A vehicle the player does not own hides the whole panel instead of listing its upgrades.
        var vehicleProfile = GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, vehicle);
        if (vehicleProfile != null)
        {
            Set(vehicleProfile);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Set(VehicleProfileTO vehicle)
    {
        gameObject.SetActive(true);

        // Old rows are destroyed, then one row is made per upgrade option, with Order equal to the
        // option's index.
        Content.gameObject.DestroyChildren();

        var vehicleTemplate = GameConfigHandler.Instance.GetVehicleById(vehicle.Template);
        var upgradeOptions = vehicleTemplate.upgradeOptions;
        for (var i = 0; i < upgradeOptions.Length; i++)
        {
            var upgrade = upgradeOptions[i];
            var upgradeItem = UnityEngine.Object.Instantiate(UpgradeItemPrefab);
            upgradeItem.transform.SetParent(Content, false);
            upgradeItem.RegisterHelpRequest(OnHelpRequest);
            upgradeItem.RegisterRefreshRequest(OnRefreshRequest);
            upgradeItem.Set(vehicle, upgrade);
            upgradeItem.Order = i;
            UpgradeItems.Add(upgradeItem);
        }

        // Showing a vehicle's upgrades also makes that vehicle the garage's current vehicle.
        App.Instance.Profile.Garage.SetCurrentVehicle(vehicle, OpTypes.Real);

        if (Pop)
        {
            Pop.PopBegin(true);
        }
    }

    // Extra overload to show upgrade categories differ from the default one
    public void Set(VehicleTemplate[] vehicleUpgrades, bool clear = true)
    {
        gameObject.SetActive(true);

        // With clear set to false, the new rows are added after the existing ones, and the pop
        // animation below is skipped.
        if (clear)
        {
            Content.gameObject.DestroyChildren();
        }

        foreach (var vehicle in vehicleUpgrades)
        {
            var upgradeOptions = vehicle.upgradeOptions;
            for (var i = 0; i < upgradeOptions.Length; i++)
            {
                var upgrade = upgradeOptions[i];
                var upgradeItem = UnityEngine.Object.Instantiate(UpgradeItemPrefab);
                upgradeItem.transform.SetParent(Content, false);
                upgradeItem.RegisterHelpRequest(OnHelpRequest);
                upgradeItem.RegisterRefreshRequest(OnRefreshRequest);
                upgradeItem.Set(vehicle, upgrade);
                upgradeItem.Order = i;

                // A locked vehicle with a player level requirement sorts by that level instead of
                // by its index. For example, the option at index 1 of a vehicle that needs level
                // 12 gets Order 12.
                List<object> validationErrors = App.Instance.Profile.Garage.CheckVehicleUnlockValidation(vehicle);
                if (validationErrors.Count != 0)
                {
                    var levelValidation = validationErrors.Find(s => s is VehicleUnlockRequirementPlayerLevel);
                    if (levelValidation != null)
                    {
                        upgradeItem.Order = (levelValidation as VehicleUnlockRequirementPlayerLevel).level;
                    }
                }

                UpgradeItems.Add(upgradeItem);
            }
        }

        if (clear && this.Pop)
        {
            this.Pop.PopBegin(true);
        }
    }

    public void Set(DroneTemplate[] drones, bool clear = true)
    {
        gameObject.SetActive(true);

        if (clear)
        {
            Content.gameObject.DestroyChildren();
        }

        // Drones that have a matching garage entry come first, then the rest, each group keeping
        // database order.
        var unlocked = drones.FindAll(s => App.Instance.Profile.Garage.Drones.Find(d => d.Template == s.id) != null);
        var unlockable = drones.FindAll(s => !unlocked.Contains(s));

        var drone_database = new List<DroneTemplate>();
        drone_database.AddRange(unlocked);
        drone_database.AddRange(unlockable);

        // The counter runs across every row of every drone, so unlocked drones' rows sort first
        // unless a level requirement replaces the count.
        var order = 0;
        foreach (var drone in drone_database)
        {
            foreach (var upgrade in drone.upgradeOptions)
            {
                var upgradeItem = UnityEngine.Object.Instantiate(UpgradeItemPrefab);
                upgradeItem.transform.SetParent(Content, false);
                upgradeItem.RegisterHelpRequest(OnHelpRequest);
                upgradeItem.RegisterRefreshRequest(OnRefreshRequest);
                upgradeItem.Set(drone, upgrade);
                upgradeItem.Order = order++;

                List<object> validationErrors = App.Instance.Profile.Garage.CheckDroneUnlockValidation(drone);
                if (validationErrors.Count != 0)
                {
                    // Drone validation errors are searched for the same player level requirement
                    // type that vehicles use.
                    var levelValidation = validationErrors.Find(s => s is VehicleUnlockRequirementPlayerLevel);
                    if (levelValidation != null)
                    {
                        upgradeItem.Order = (levelValidation as VehicleUnlockRequirementPlayerLevel).level;
                    }
                }

                UpgradeItems.Add(upgradeItem);
            }
        }

        if (clear && this.Pop)
        {
            this.Pop.PopBegin(true);
        }
    }

    public void Set(PlayerUpgrades playerUpgrades, bool clear = true)
    {
        gameObject.SetActive(true);

        if (clear)
        {
            Content.gameObject.DestroyChildren();
        }

        var upgradeOptions = playerUpgrades.upgradeOptions;
        for (var i = 0; i < upgradeOptions.Length; i++)
        {
            var upgrade = upgradeOptions[i];

            // Workaround to not have vehicle upgrades in non vehicle upgrade list, rooted in the fact that player upgrades still includes vehicle upgrades
            if (upgrade.upgradeCategory == UpgradeCategoryType.Vehicles && UpgradePanelType != UpgradePanelTypes.Vehicles)
            {
                continue;
            }

            if (upgrade.upgradeCategory == UpgradeCategoryType.Drones && UpgradePanelType != UpgradePanelTypes.Drones)
            {
                continue;
            }

            if (upgrade.upgradeCategory == UpgradeCategoryType.Pickups && UpgradePanelType != UpgradePanelTypes.Pickups)
            {
                continue;
            }

            // Upgrades whose category is none of the three checked above are kept on every panel.
            var upgradeItem = UnityEngine.Object.Instantiate(UpgradeItemPrefab);
            upgradeItem.transform.SetParent(Content, false);
            upgradeItem.RegisterHelpRequest(OnHelpRequest);
            upgradeItem.RegisterRefreshRequest(OnRefreshRequest);
            upgradeItem.Set(upgrade);
            // Order keeps the index in the full array, so skipped upgrades leave gaps. For
            // example, pickups at indexes 2 and 5 get Orders 2 and 5.
            upgradeItem.Order = i;

            // Lock state is looked up in the global player upgrade set by upgrade type.
            List<object> validationErrors = App.Instance.Profile.CheckUnlockValidation(GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet, upgrade.upgradeType);
            if (validationErrors.Count != 0)
            {
                var levelValidation = validationErrors.Find(s => s is VehicleUnlockRequirementPlayerLevel);
                if (levelValidation != null)
                {
                    upgradeItem.Order = (levelValidation as VehicleUnlockRequirementPlayerLevel).level;
                }
            }

            UpgradeItems.Add(upgradeItem);
        }

        if (clear && this.Pop)
        {
            this.Pop.PopBegin(true);
        }
    }

    private void OnHelpRequested(com.torvinex.pangolin.config.UpgradeItem upgradeItem)
    {
        if (HelpLabel != null && upgradeItem != null && !string.IsNullOrEmpty(upgradeItem.locDesc))
        {
            // Killing the running text tween without completing it, then clearing the label,
            // restarts the typing from empty. A quick second request therefore does not finish
            // typing the earlier text.
            HelpLabel.DOKill(false);
            HelpLabel.text = string.Empty;
            HelpLabel.DOText(Lang.Tran(upgradeItem.locDesc), 0.85f).SetEase(Ease.InOutQuad);

            if (HelpPop != null)
            {
                HelpPop.PopBegin(true);
            }
        }
    }

    private void ScrollToItem(UpgradeItem item, float duration = 0)
    {
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // so index 0 gives the bottom edge and index 1 the top edge.
        RectTransform contentRect = Content as RectTransform;
        RectTransform itemRect = item.transform as RectTransform;
        RectTransform viewRect = ScrollRect.viewport.transform as RectTransform;

        var contentCorners = new Vector3[4];
        contentRect.GetWorldCorners(contentCorners);

        var itemCorners = new Vector3[4];
        itemRect.GetWorldCorners(itemCorners);

        var viewCorners = new Vector3[4];
        viewRect.GetWorldCorners(viewCorners);

        float contentYMin = contentCorners[0].y;
        float contentYMax = contentCorners[1].y;

        float contentHeight = contentYMax - contentYMin;
        float viewHeight = viewCorners[1].y - viewCorners[0].y;

        float itemY = itemCorners[0].y;

        // A content or viewport height of zero or less would make the division below meaningless,
        // so no scroll happens.
        if (contentHeight <= 0 || viewHeight <= 0)
        {
            return;
        }

        // The item's bottom edge, measured against the content span, gives the scroll position,
        // where 0 is the bottom and 1 the top. Content from y 0 to 1000 with the item's bottom at
        // 750 gives 0.75.
        float normalizedPosition = Mathf.Clamp01((itemY - contentYMin) / contentHeight);

        // A zero duration jumps at once; otherwise the position tweens from its current value
        // using automaticScrollEase.
        if (duration == 0)
        {
            ScrollRect.verticalNormalizedPosition = normalizedPosition;
        }
        else
        {
            DOTween.To(x => ScrollRect.verticalNormalizedPosition = x, ScrollRect.verticalNormalizedPosition, normalizedPosition, duration)
                .SetEase(automaticScrollEase);
        }
    }
}
