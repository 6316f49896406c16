using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// The drone menu's choice of drone: the slot is the drone's place in the drone database, and the
/// menu opens on the first slot. OnDroneFocused tells the panels of a newly focused drone.
/// </summary>
public class DroneSelector : MonoBehaviour
{
    public readonly Command<int, DroneTemplate> OnDroneFocused = new Command<int, DroneTemplate>();

    public int Slot { get; private set; }

    public DroneTemplate FocusedDrone
    {
        get
        {
            var drones = GameConfigHandler.Instance.Data.DroneDatabase;
            return Slot < drones.Length ? drones[Slot] : null;
        }
    }
}
