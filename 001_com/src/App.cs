using com.torvinex.logger.unity;
using com.torvinex.pangolin.config;
using com.torvinex.sharedlang;
using UnityEngine;

/// <summary>
/// The game's root object. There is one App in the scene, reached as App.Instance; it lives for the
/// whole run and starts the game's services.
/// </summary>
public partial class App : MonoBehaviour, ICoroutineRunner
{
    public const string MainMenuPrefab = "UIPrefabs/MainMenu";
    public const string ShopMenuPrefab = "UIPrefabs/ShopMenu";

    /// <summary>Settings a race can be started with instead of the usual ones.</summary>
    public class RaceSettingOverrides
    {
        public ZoneTemplate ZoneTemplate;
    }

    public static App Instance { get; private set; }

    private static DebugSettings debugSettings = new DebugSettings();

    /// <summary>A developer's cheat key is held; never unless the debug settings allow cheats.</summary>
    public static bool CheatKeyHeld(KeyCode key)
    {
        return debugSettings.cheatKeys && Input.GetKey(key);
    }

    public static bool CheatKeyDown(KeyCode key)
    {
        return debugSettings.cheatKeys && Input.GetKeyDown(key);
    }

    public RootUI RootUI { get; private set; }

    /// <summary>Runs the pop-ups (rewards, level-ups, prompts) one after another.</summary>
    public SequenceRunner SequenceRunner { get; private set; }

    /// <summary>Runs the tutorial phases one after another.</summary>
    public SequenceRunner TutorialSequenceRunner { get; private set; }

    public IPangolinCoroutineRunner CoroutineRunner
    {
        get { return RootUI; }
    }

    public SoundManager Sound { get; private set; }

    /// <summary>The notifications of the topics the game follows; made once the player is logged in.</summary>
    public NotificationManager Notifications { get; private set; }

    /// <summary>Turns the profile's events into pop-ups.</summary>
    public RewardHandler RewardHandler { get; private set; }

    /// <summary>The radio and the resources bar that some screens hide while open; this game's scene has neither.</summary>
    public GameObject RadioView { get; private set; }
    public GameObject ResourcesView { get; private set; }

    public AdService Ads { get; private set; }

    /// <summary>A race is running.</summary>
    public bool IsGameActive { get { return GameSession != null; } }

    /// <summary>Whether a profile has been loaded.</summary>
    public static bool HasProfile { get; private set; }

    public PlayerProfileUtil ProfileUtil { get; private set; }

    public PlayerProfile Profile
    {
        get { return ProfileUtil != null ? ProfileUtil.Profile : null; }
    }

    public NetworkManager Network { get; private set; }

    public LoginManager LoginManager { get; private set; }

    private LoginResult.Code lastLoginCode = LoginResult.Code.Unknown;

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
        Logger.Install(LogHandlers());
        UnityLogHandler.Install();
        Logger.InfoCh("App", "Starting on", Application.platform, "with data in", Application.persistentDataPath);
        debugSettings = DebugSettings.Load();

        var rootUI = new GameObject("RootUI", typeof(RootUI));
        rootUI.transform.SetParent(transform, false);
        RootUI = rootUI.GetComponent<RootUI>();
        SequenceRunner = new SequenceRunner(this);
        TutorialSequenceRunner = new SequenceRunner(this);
        Sound = new SoundManager();
        Ads = new AdService();

        var config = GameConfigHandler.Load().Data;
        Logger.InfoCh("App", "Config loaded:", config.PlayerVehicleDatabase.Length, "player vehicles,", config.ZoneDatabase.Length, "zones,",
            config.LeagueRoomDatabase.Length, "league rooms,", config.PlayerLevels.Length, "player levels");
        var lang = LangConfigHandler.Load().Data;
        Logger.InfoCh("App", "Language loaded:", Lang.CurrentLanguage, "of", lang.languages.Length, "languages,", lang.translations.Length, "translations");

        bool saved = System.IO.File.Exists(PlayerProfileUtil.FilePath);
        ProfileUtil = new PlayerProfileUtil();
        var profile = ProfileUtil.Load();
        HasProfile = true;
        RewardHandler = new RewardHandler();
        RewardHandler.Init(this);
        StartAnalytics();
        Logger.InfoCh("App", saved ? "Profile loaded:" : "New profile:", string.Format(
            "name \"{0}\", level {1}, xp {2}, soft currency {3}, premium currency {4}, vehicle {5}",
            profile.Name, profile.Resources.Level, profile.Resources.Get(ResourceType.Xp), profile.Resources.Get(ResourceType.SoftCurrency1),
            profile.Resources.Get(ResourceType.PremiumCurrency), profile.Garage.CurrentVehicle != null ? profile.Garage.CurrentVehicle.Template : "none"));

        // Log in: online through the server (and again whenever the connection is lost), else
        // offline with the local profile.
        Network = new NetworkManager(this);
        var settings = LoginSettings.Load();
        EnvironmentPrefs.Environment = settings.defaultEnvironment;
        LoginManager = new LoginManager(Network.ConnectionProvider, settings, Network.ConnectionProvider.UserService);
        Network.ConnectionProvider.Authenticator = LoginManager.Authenticator;
        // With the Mock start mode the services answer their commands themselves.
        Network.ConnectionProvider.Services.Config.Mocked = LoginManager.StartMode == LoginStartMode.Mock;
        if (LoginManager.StartMode == LoginStartMode.Online)
        {
            Network.Connect(LoginManager.AutoLogin, OnLoginResult);
        }
        else
        {
            LoginManager.Login(OnLoginResult);
        }
    }

    private void OnLoginResult(LoginResult result)
    {
        bool changed = result.code != lastLoginCode;
        bool first = lastLoginCode == LoginResult.Code.Unknown && !RootUI.Dialogs.HasDialog;
        lastLoginCode = result.code;
        switch (result.code)
        {
            case LoginResult.Code.Online:
                Logger.InfoCh("App", "Logged in as", result.clide);
                LoginManager.AddLogin(new QuickLogin { username = Profile.Name, environment = EnvironmentPrefs.Environment, cinta = result.cinta });
                StartNotifications();
                Analytics.OnLoggedIn(result.clide);
                break;
            case LoginResult.Code.ShowDevLogin:
                ShowDevLogin();
                break;
            default:
                if (changed)
                {
                    Logger.InfoCh("App", "Playing offline:", result.code);
                    Network.LeagueRoom.StartRefresh();
                }
                break;
        }
        if (first)
        {
            RootUI.AddDialogPrefab(Resources.Load<MainMenu>(MainMenuPrefab));
        }
    }

    /// <summary>
    /// Starts the notifications of the connection (pushed to the game, and fetched again for the time
    /// the connection was lost); they stop while the connection is lost.
    /// </summary>
    private void StartNotifications()
    {
        if (Notifications == null)
        {
            Notifications = new NotificationManager(this, new NotificationConfiguration { Mode = NotificationConfiguration.NotificationMode.ServerPush }, Network.ConnectionProvider.NotificationService);
            Network.ConnectionLost += Notifications.Stop;
        }
        Notifications.Start();
        Profile.Alliance.FollowNotifications();
    }

    /// <summary>Opens the shop; source says where from, for analytics.</summary>
    public void OpenShopMenu(string source)
    {
        Logger.InfoCh("App", "Shop opened from", source);
        var shop = ResourceCache.Load<BaseDialog>(ShopMenuPrefab);
        if (shop == null)
        {
            Logger.WarnCh("App", "There is no shop screen in this build");
            return;
        }
        var shopDialog = RootUI.AddDialogPrefab(shop) as ShopDialog;
        if (shopDialog != null)
        {
            shopDialog.Source = source;
        }
    }

    /// <summary>The developers' login list: a button per saved login, which logs in as it, and one that logs in as a new install.</summary>
    private void ShowDevLogin()
    {
        var buttons = new System.Collections.Generic.List<BasicDialog.Button>();
        foreach (var login in LoginManager.QuickLogins)
        {
            var chosen = login;
            buttons.Add(new BasicDialog.Button
            {
                Text = (chosen.GetDescription() + " " + chosen.GetSubDescription()).Trim(),
                Action = () => Network.Connect(callback => LoginManager.UsernameLogin(chosen, callback), OnLoginResult),
                IsClose = true
            });
        }
        buttons.Add(new BasicDialog.Button { Text = Lang.Tran("devlogin-newinstall", "New install"), Action = () => Network.Connect(LoginManager.NewInstall, OnLoginResult), IsClose = true });
        BasicDialog.AppendSequence(Lang.Tran("devlogin-title", "Log in as"), false, buttons.ToArray());
    }

    private void Update()
    {
        performance.Tick();
        Network.Update();
        if (IsGameActive)
        {
            TickRace(Time.deltaTime);
        }
        if (Input.GetKeyDown(KeyCode.Escape) && RootUI.Dialogs.CurrentDialog != null)
        {
            RootUI.Dialogs.CurrentDialog.CloseFromEscKey();
        }
    }

    private void LateUpdate()
    {
        if (IsGameActive)
        {
            GameSession.DestroyDeferred();
        }
        ProfileUtil.SaveIfDirty();
    }

    private void OnApplicationQuit()
    {
        EndAnalytics();
        ProfileUtil.SaveIfDirty();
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
