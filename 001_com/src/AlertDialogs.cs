using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A vehicle has become the player's: its name and picture; the button or Escape closes it.</summary>
public class VehicleUnlockedDialog : BaseDialog
{
    public Text VehicleName;
    public Image VehicleSprite;

    protected override bool CanCloseFromEscKey => true;

    public void Set(VehicleTemplate vehicle)
    {
        VehicleName.text = Lang.Tran(vehicle.name);
        var renderer = ResourceCache.Load<SpriteRenderer>(vehicle.prefab);
        VehicleSprite.sprite = renderer != null ? renderer.sprite : null;
    }
}

/// <summary>A drone was unlocked, or ranked up to a number of stars: its name and rank; the button or Escape closes it.</summary>
public class DroneUnlockedDialog : BaseDialog
{
    public enum UnlockTypes
    {
        Unlocked,
        RankedUp
    }

    public Text Title;
    public Text DroneName;
    public Text Stars;

    protected override bool CanCloseFromEscKey => true;

    public void Set(DroneTemplate drone, UnlockTypes type, int stars = 0)
    {
        Title.text = type == UnlockTypes.Unlocked ? Lang.Tran("drone-unlocked", "Drone unlocked!") : Lang.Tran("drone-rankedup", "Drone ranked up!");
        DroneName.text = Lang.Tran(drone.name);
        Stars.text = type == UnlockTypes.RankedUp ? new string('*', stars) : string.Empty;
    }
}
