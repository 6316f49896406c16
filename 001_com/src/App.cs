using com.torvinex.logger.unity;
using com.torvinex.sharedlang;
using UnityEngine;

/// <summary>
/// The game's root object. There is one App in the scene, reached as App.Instance; it lives for the
/// whole run and starts the game's services.
/// </summary>
public class App : MonoBehaviour
{
    public static App Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // The log ring prints to the console; what the engine logs through Debug joins it.
        Logger.Install(new com.torvinex.logger.ConsoleLogger());
        UnityLogHandler.Install();
        Logger.InfoCh("App", "Starting on", Application.platform, "with data in", Application.persistentDataPath);

        var config = GameConfigHandler.Load().Data;
        Logger.InfoCh("App", "Config loaded:", config.PlayerVehicleDatabase.Length, "player vehicles,", config.ZoneDatabase.Length, "zones,",
            config.LeagueRoomDatabase.Length, "league rooms,", config.PlayerLevels.Length, "player levels");
        var lang = LangConfigHandler.Load().Data;
        Logger.InfoCh("App", "Language loaded:", Lang.CurrentLanguage, "of", lang.languages.Length, "languages,", lang.translations.Length, "translations");
    }

    private void OnApplicationQuit()
    {
        Logger.InfoCh("App", "Quitting");
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
