/*
 * Builds a horizontal carousel of the player's vehicles sorted by level, with one VehicleItem per
 * vehicle. Each item is initialised from the garage profile when the vehicle is owned and from the
 * template when it isn't. Start focuses the garage's current vehicle, snaps the scroll view to it
 * and stretches the background texture to the screen width. FocusedVehicleIdx then follows the
 * scroll view's page changes, and each change fires OnVehicleFocused, which updates the name
 * label.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class VehicleSelector : IMonoBehaviour {
    public GameObject Content;
    public VehicleItem VehicleItemPrefab;
    public ScrollRectSnap ScrollRectSnap;
    public Text VehicleName;

    public RawImage Background;          // Reference to our background RawImage
    /// <summary>
    /// The background's width-to-height ratio, used to work out how wide it would be at the
    /// screen's height.
    /// </summary>
    public float BackgroundAspect = 1.620253174603175f;

	List<VehicleTemplate> Vehicles;
    List<VehicleItem> vehicleItems = new List<VehicleItem>();

    public readonly Command<VehicleTemplate> OnVehicleFocused = new Command<VehicleTemplate>();

    public int FocusedVehicleIdx {get; private set;}
    public VehicleTemplate FocusedVehicle { get { return Vehicles[FocusedVehicleIdx]; } }

    protected override void Start()
    {
        Vehicles = new List<VehicleTemplate>(GameConfigHandler.Instance.Data.PlayerVehicleDatabase);
        // Sorted by level. List.Sort isn't stable, so vehicles of equal level may appear in any
        // order.
        Vehicles.Sort((VehicleTemplate v1, VehicleTemplate v2) => v1.level.CompareTo(v2.level));

        for (int i = 0; i < Vehicles.Count; i++)
        {
            var vehicle = Vehicles[i];

            // Check if this is the current one.
            if (App.Instance.Profile.Garage.CurrentVehicle != null && vehicle.id == App.Instance.Profile.Garage.CurrentVehicle.Template)
            {
                // Stays 0 when there is no current vehicle or no template matches its id.
                FocusedVehicleIdx = i;
            }
            var vehicleItem = Instantiate(VehicleItemPrefab);
            vehicleItem.transform.SetParent(Content.transform, false);
            var profile = GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, vehicle);
            if(profile == null) { vehicleItem.Init(vehicle); }
            else { vehicleItem.Init(profile); }
            vehicleItems.Add(vehicleItem);
        }

        OnVehicleFocused.AddListener(VehicleFocused);
        ScrollRectSnap.OnPageChanged.AddListener(OnPageChanged);
        ScrollRectSnap.Refresh(Vehicles.Count);
		ScrollRectSnap.SnapTo(FocusedVehicleIdx, animate: true);

        // Cache the height and width of our screen
        float screenHeight = Background.rectTransform.rect.height;
        float screenWidth = Background.rectTransform.rect.width;

        float backgroundWidth = BackgroundAspect * screenHeight;

        float slide = -0.13f;

        // With a 1920 x 1080 rect the background would be 1.620253 * 1080 ≈ 1750 wide, giving 1920
        // / 1750 - 1 ≈ 0.097.
        var diffWidth = (screenWidth / backgroundWidth - 1);

        // The UV rect starts at x = -0.13 and is 1 - 0.13 + 0.097 ≈ 0.967 wide in that example.
        Background.uvRect = new Rect(slide, 0F, 1F + slide + diffWidth, 1F);

        // Fired once here so the name label shows the first focused vehicle.
        OnVehicleFocused.Fire(FocusedVehicle);
    }

    void RefreshSkins() {
        for (int i = 0; i < Vehicles.Count; i++) {
            var vehicle = Vehicles[i];
            // Relies on vehicleItems being in the same order as Vehicles, as Start builds them.
            var vehicleItem = vehicleItems[i];
            var profile = GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, vehicle);
            if(profile == null) { vehicleItem.Init(vehicle); }
            else { vehicleItem.Init(profile); }
        }
    }

    protected override void OnDestroy()
    {
        OnVehicleFocused.RemoveListener(VehicleFocused);
        ScrollRectSnap.OnPageChanged.RemoveListener(OnPageChanged);
    }

    void VehicleFocused(VehicleTemplate vehicle)
    {
        // Reads FocusedVehicle rather than the event argument.
        VehicleName.text = Lang.Tran(FocusedVehicle.name);
    }

    void OnPageChanged(int page)
    {
        // Pages outside the vehicle list and repeats of the focused page are ignored, so listeners
        // hear only real focus changes.
        if (page < 0 || page >= Vehicles.Count)
        {
            return;
        }
        if (FocusedVehicleIdx == page) { return; }
        FocusedVehicleIdx = page;
        OnVehicleFocused.Fire(FocusedVehicle);
    }

    public void NextVehicle() {
        ScrollRectSnap.SnapToNext();
    }

    public void PrevVehicle() {
        ScrollRectSnap.SnapToPrevious();
    }
}
