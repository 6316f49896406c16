using System.Linq;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Holds the game config loaded at start from the resource "GameConfig" (JSON), with shortcuts to
/// its settings records and lookups across its databases.
/// </summary>
public class GameConfigHandler
{
    public const string ResourcePath = "GameConfig";

    public static GameConfigHandler Instance { get; private set; }

    public GameConfig Data { get; private set; }

    /// <summary>Names the loaded content; requests carry it.</summary>
    public string Version { get; private set; }

    public GlobalConfig GlobalConfig
    {
        get { return Data.GlobalConfig; }
    }

    public BalanceConstants BalanceConstants
    {
        get { return Data.BalanceConstants; }
    }

    /// <summary>
    /// Loads the config, makes it the root of all its records and registers it, so every record
    /// resolves its links; this becomes the Instance.
    /// </summary>
    public static GameConfigHandler Load()
    {
        var asset = Resources.Load<TextAsset>(ResourcePath);
        if (asset == null)
        {
            throw new System.IO.FileNotFoundException("The game config resource is missing", ResourcePath);
        }
        var data = JsonFx.Json.JsonReader.Deserialize<GameConfig>(asset.text);
        data.SetRootOfAll();
        raksha.RakshaRoot.Register(data);
        Instance = new GameConfigHandler { Data = data, Version = ContentVersion.Of(asset.text) };
        return Instance;
    }

    public VehicleTemplate GetVehicleById(string id)
    {
        return Data.GetVehicleDatabaseById(id);
    }

    public DroneTemplate GetDroneById(string id)
    {
        return Data.GetDroneDatabaseById(id);
    }

    public LeagueRoomTemplate GetLeagueRoom(int tier)
    {
        return Data.LeagueRoomDatabase.FirstOrDefault(room => room != null && room.Tier == tier);
    }

    /// <summary>The room of the player's league tier; null when the config has none.</summary>
    public LeagueRoomTemplate GetLeagueRoom(PlayerProfile profile)
    {
        return GetLeagueRoom(profile.LeagueTier);
    }

    /// <summary>The entry of the player's place in the league room; the last one past its end, null when the room has none.</summary>
    public LeagueRoomEntryTemplate GetLeagueRoomEntry(PlayerProfile profile)
    {
        var room = GetLeagueRoom(profile);
        if (room == null || room.Entries.Length == 0)
        {
            return null;
        }
        return room.Entries[System.Math.Clamp(profile.LeaguePosition, 0, room.Entries.Length - 1)];
    }

    /// <summary>The player's own record of the vehicle, or null when the player does not own it.</summary>
    public com.torvinex.pangolin.model.VehicleProfileTO GetVehicleIfOwned(PlayerGarage garage, VehicleTemplate vehicle)
    {
        return garage.GetVehicleTO(vehicle);
    }

    public com.torvinex.pangolin.model.DroneProfileTO GetDroneIfOwned(PlayerGarage garage, DroneTemplate drone)
    {
        return garage.GetDroneTO(drone);
    }

    public PlayerLevelTemplate GetPlayerLevel(int level)
    {
        return Data.PlayerLevels.FirstOrDefault(template => template != null && template.Level == level);
    }
}
