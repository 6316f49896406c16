/*
 * Set stores the option and its owner (a vehicle, a drone or neither), then Refresh builds the row
 * from the profile. CurrentLevel gives the level, or -1, and Buy with OpTypes.Fake returns an
 * UpgradeState that chooses the button type, the cost shown and the requirements text. Pressing
 * the button calls Buy with OpTypes.Real and refreshes again. A shared Command passed to
 * RegisterRefreshRequest can also trigger Refresh until OnDestroy removes the listener.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of an upgrade list: the option's name and level, the cost of its next step or the
/// requirements it still needs, and the button that unlocks or upgrades it for real through the
/// profile. The option belongs to a garage vehicle, a drone, or the player (the pickups').
/// </summary>
public class UpgradeItem : MonoBehaviour
{
    /// <summary>
    /// Unlock or Upgrade is chosen for a Purchased or CantAfford state, MaxLevel for MaxLevel, and
    /// Locked for any other state.
    /// </summary>
    public enum ButtonTypes
    {
        Unlock,
        Upgrade,
        MaxLevel,
        Locked
    }

    public Text Name;
    public Text Level;
    public Text Requirements;
    public ResourceSymbol Cost;
    public ButtonSymbol Button;
    public UIAnimSequence UpgradeVfx;

    public int Order;

    public DroneTemplate DroneTemplate { get; private set; }
    public ButtonTypes ButtonType { get; private set; }

    /// <summary>
    /// CurrentLevel, Buy and the log check vehicle before DroneTemplate, so the vehicle wins when
    /// both are set; with neither, the option is treated as one of the player's.
    /// </summary>
    private VehicleTemplate vehicle;
    private com.torvinex.pangolin.config.UpgradeItem option;
    private Command<com.torvinex.pangolin.config.UpgradeItem> helpRequest;
    private Command refreshRequest;

    private void Awake()
    {
        Button.SetOnClick(OnUpgradeButtonPressed);
    }

    public void RegisterHelpRequest(Command<com.torvinex.pangolin.config.UpgradeItem> request)
    {
        helpRequest = request;
    }

    public void RegisterRefreshRequest(Command request)
    {
        refreshRequest = request;
        // OnDestroy removes this listener so the shared command stops calling Refresh on a
        // destroyed row.
        request.AddListener(Refresh);
    }

    private void OnDestroy()
    {
        if (refreshRequest != null)
        {
            refreshRequest.RemoveListener(Refresh);
        }
    }

    public void Set(VehicleProfileTO vehicle, com.torvinex.pangolin.config.UpgradeItem option)
    {
        Set(GameConfigHandler.Instance.GetVehicleById(vehicle.Template), option);
    }

    public void Set(VehicleTemplate vehicle, com.torvinex.pangolin.config.UpgradeItem option)
    {
        this.vehicle = vehicle;
        Set(option);
    }

    public void Set(DroneTemplate drone, com.torvinex.pangolin.config.UpgradeItem option)
    {
        DroneTemplate = drone;
        Set(option);
    }

    /// <summary>
    /// Called directly, this keeps any owner set earlier; the vehicle and drone fields are not
    /// cleared here.
    /// </summary>
    public void Set(com.torvinex.pangolin.config.UpgradeItem option)
    {
        this.option = option;
        Refresh();
    }

    /// <summary>The option's level: -1 while it is locked (or its vehicle or drone is not owned).</summary>
    private int CurrentLevel()
    {
        var profile = App.Instance.Profile;
        if (vehicle != null)
        {
            return profile.Garage.GetUpgradeLevel(profile.Garage.GetVehicleTO(vehicle), option.upgradeType);
        }
        if (DroneTemplate != null)
        {
            var drone = profile.Garage.GetDroneTO(DroneTemplate);
            // An unowned drone gives -1 before any level lookup.
            return drone == null ? -1 : PlayerGarage.LevelOf(drone.Upgrades, option.upgradeType);
        }
        return profile.IsUpgradeUnlocked(option.upgradeType) ? profile.GetUpgradeLevel(option.upgradeType) : -1;
    }

    /// <summary>Unlocks the option when it is locked, else raises it a level.</summary>
    private UpgradeState Buy(OpTypes op, bool unlock)
    {
        var profile = App.Instance.Profile;
        var type = option.upgradeType;
        if (vehicle != null)
        {
            return unlock ? profile.Garage.UnlockVehicleUpgrade(vehicle, type, op) : profile.Garage.UpgradeVehicle(vehicle, type, op);
        }
        if (DroneTemplate != null)
        {
            return unlock ? profile.Garage.UnlockDroneUpgrade(DroneTemplate, type, op) : profile.Garage.UpgradeDrone(DroneTemplate, type, op);
        }
        var set = GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet;
        return unlock ? profile.UnlockUpgrade(set, type, op) : profile.Upgrade(set, type, op);
    }

    public void Refresh()
    {
        int level = CurrentLevel();
        // A level below 0 asks Buy for an unlock instead of an upgrade.
        var state = Buy(OpTypes.Fake, level < 0);
        Name.text = Lang.Tran(option.locString, option.upgradeType.ToString());
        // Both values are zero-based and shown plus one: level 0 with maxLevel 4 reads "Level
        // 1/5".
        Level.text = level < 0 ? string.Empty : string.Format(Lang.Tran("upgrade-level", "Level {0}/{1}"), level + 1, option.maxLevel + 1);

        Resource cost = null;
        if (state == UpgradeState.MaxLevel)
        {
            ButtonType = ButtonTypes.MaxLevel;
        }
        else if (state == UpgradeState.Purchased || state == UpgradeState.CantAfford)
        {
            // CantAfford still shows the label and a cost. For a locked option the cost is
            // unlockCost, otherwise the cost of the step after the current level, so level 2 uses
            // CostOf(option, 2).
            ButtonType = level < 0 ? ButtonTypes.Unlock : ButtonTypes.Upgrade;
            cost = level < 0 ? option.unlockCost : PlayerGarage.CostOf(option, level);
        }
        else
        {
            // Locked is the only type that lists requirements.
            ButtonType = ButtonTypes.Locked;
        }

        Cost.gameObject.SetActive(cost != null);
        if (cost != null)
        {
            Cost.Set(cost.type, cost.amount, 0, 0);
        }
        Requirements.text = ButtonType == ButtonTypes.Locked ? DescribeRequirements() : string.Empty;
        // For example, Upgrade gives the text id "upgrade-button-upgrade" with the fallback
        // "Upgrade".
        Button.TextId = "upgrade-button-" + ButtonType.ToString().ToLowerInvariant();
        Button.FallbackText = ButtonType.ToString();
        // Only Purchased enables the button, so CantAfford, MaxLevel and Locked rows stay
        // disabled.
        Button.Interactable = state == UpgradeState.Purchased;
    }

    /// <summary>The unmet requirements of the option, and of its vehicle or drone while that is not owned, one a line.</summary>
    private string DescribeRequirements()
    {
        var garage = App.Instance.Profile.Garage;
        var unmet = new List<object>();
        // Ownership requirements come first and the option's own follow, so the lines appear in
        // that order.
        if (vehicle != null && garage.GetVehicleTO(vehicle) == null)
        {
            unmet.AddRange(garage.CheckVehicleUnlockValidation(vehicle));
        }
        if (DroneTemplate != null && garage.GetDroneTO(DroneTemplate) == null)
        {
            unmet.AddRange(garage.CheckDroneUnlockValidation(DroneTemplate));
        }
        unmet.AddRange(garage.CheckRequirements(option.requireOtherVehicle, option.requirePlayerLevel, option.requireStat));
        var lines = new List<string>();
        foreach (var requirement in unmet)
        {
            // A requirement of none of these three types adds no line.
            var otherVehicle = requirement as VehicleUnlockRequirementOtherVehicle;
            var playerLevel = requirement as VehicleUnlockRequirementPlayerLevel;
            var stat = requirement as VehicleUnlockRequirementStat;
            if (otherVehicle != null)
            {
                lines.Add(string.Format(Lang.Tran("garage-unlockfirst", "Unlock {0} first"), Lang.Tran(otherVehicle.vehicle.name)));
            }
            if (playerLevel != null)
            {
                lines.Add(string.Format(Lang.Tran("garage-reachlevel", "Reach level {0}"), playerLevel.level));
            }
            if (stat != null)
            {
                lines.Add(string.Format("{0} at {1}", stat.stat, stat.value));
            }
        }
        return string.Join("\n", lines);
    }

    /// <summary>The row's button: unlocks or upgrades the option for real; a refused step is logged.</summary>
    public void OnUpgradeButtonPressed()
    {
        // The level is read again at press time, so the choice between unlock and upgrade follows
        // the profile rather than the last Refresh.
        var state = Buy(OpTypes.Real, CurrentLevel() < 0);
        Logger.InfoCh("Upgrade", option.upgradeType, "of", vehicle != null ? vehicle.id : DroneTemplate != null ? DroneTemplate.id : "the player", state);
        if (state == UpgradeState.Purchased)
        {
            App.Instance.Sound.Play(option.sfx);
            ShowUpgradeVfx();
        }
        // Refresh runs whatever the result, so the row shows the new level, cost and button state.
        Refresh();
    }

    public void OnHelpButtonPressed()
    {
        helpRequest.Fire(option);
    }

    public void ShowUpgradeVfx()
    {
        // OnTriggerSequence kills any running sequence first, so the effect restarts from the
        // beginning.
        UpgradeVfx.OnTriggerSequence();
    }
}
