using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.network;
using com.torvinex.rpc;
using raksha;
using UnityEngine;

/// <summary>
/// The game's connection to its server. It logs in (and again after the connection is lost, once
/// MininumConnectionAttemptWait has passed since the last attempt), syncs the profile and the league
/// room after each login, and sends the queued requests: a request waits in NetworkRequests while
/// offline, before the first sync, or while it says to wait; it is kept on disk across starts, and a
/// newer request can make older ones needless. The profile is sent whenever it is saved.
/// </summary>
public class NetworkManager
{
    public enum NetworkState
    {
        NotConnected,
        Disconnected,
        Connecting,
        Connected
    }

    public const string RequestsFileName = "requests.dat";

    private Action<Action<LoginResult>> login;
    private Action<LoginResult> loginResult;
    private bool wasOnline;
    private bool hasLeagueRoom;
    private long nextRequestId;

    public readonly List<IPersistedNetworkRequest> NetworkRequests = new List<IPersistedNetworkRequest>();
    public readonly List<IPersistedNetworkRequest> AwaitingResponses = new List<IPersistedNetworkRequest>();
    public readonly Data.LeagueRoomModel LeagueRoom = new Data.LeagueRoomModel();

    /// <summary>Told whether the server says the player is banned.</summary>
    public Action<bool> OnBanInfo = banned => PlayerPrefKeys.IsHackerValue = banned;

    public NetworkManager(MonoBehaviour coroutineHost)
    {
        ConnectionProvider = new ConnectionProvider(coroutineHost);
        MininumConnectionAttemptWait = TimeSpan.FromSeconds(10);
        LastProfileSendTime = DateTime.MinValue;
        LoadRequests();
    }

    public ConnectionProvider ConnectionProvider { get; private set; }
    public NetworkState State { get; private set; }
    public bool HaveDoneInitialSync { get; private set; }
    public DateTime LastConnectionAttemptTime { get; private set; }
    public TimeSpan MininumConnectionAttemptWait { get; set; }

    /// <summary>When the profile was last sent (UTC).</summary>
    public DateTime LastProfileSendTime { get; private set; }

    public static string RequestsFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, RequestsFileName); }
    }

    private PlayerProfileUtil ProfileUtil
    {
        get { return App.Instance.ProfileUtil; }
    }

    /// <summary>
    /// Starts logging in with the login route, and again whenever the connection is lost; the
    /// callback hears each result.
    /// </summary>
    public void Connect(Action<Action<LoginResult>> loginRoute, Action<LoginResult> callback)
    {
        login = loginRoute;
        loginResult = callback;
        ProfileUtil.CurrentProfileBus.AddListener<SaveEvent>(OnProfileSaved);
        TryLogin();
    }

    private void TryLogin()
    {
        State = NetworkState.Connecting;
        LastConnectionAttemptTime = DateTime.UtcNow;
        login(LoginFinished);
    }

    private void LoginFinished(LoginResult result)
    {
        if (result.code == LoginResult.Code.Online)
        {
            bool retry = wasOnline;
            wasOnline = true;
            State = NetworkState.Connected;
            HaveDoneInitialSync = false;
            ConnectionProvider.GameService.Queue(new SyncRpcCommand());
            if (retry)
            {
                ConnectionProvider.Network.RaiseConnectedAfterRetry();
            }
        }
        else
        {
            State = wasOnline ? NetworkState.Disconnected : NetworkState.NotConnected;
        }
        loginResult(result);
    }

    /// <summary>The connection was lost (it is tried again on its own).</summary>
    public event Action ConnectionLost;

    public void Update()
    {
        ConnectionProvider.Network.Update();
        ConnectionProvider.Services.Update();
        if (State == NetworkState.Connected && !ConnectionProvider.Network.IsConnected)
        {
            State = NetworkState.Disconnected;
            HaveDoneInitialSync = false;
            Logger.WarnCh("net", "Lost the connection to the server");
            if (ConnectionLost != null)
            {
                ConnectionLost();
            }
        }
        if ((State == NetworkState.NotConnected || State == NetworkState.Disconnected) && login != null
            && DateTime.UtcNow - LastConnectionAttemptTime >= MininumConnectionAttemptWait)
        {
            TryLogin();
        }
        CheckAwaiting();
        if (State == NetworkState.Connected && HaveDoneInitialSync)
        {
            Dispatch();
        }
    }

    /// <summary>Sends a command: a persisted one joins the queue, any other goes out with the next batch.</summary>
    public void Queue(IAuditCommand command)
    {
        var persisted = command as IPersistedNetworkRequest;
        if (persisted == null)
        {
            ConnectionProvider.GameService.Queue(command);
            return;
        }
        var attached = command as IProfileAttachedCommand;
        if (attached != null && ProfileUtil.Profile != null)
        {
            attached.SetProfile(ProfileUtil.Profile.ToTO());
        }
        var header = ConnectionProvider.GameService.CurrentHeaderData();
        header.id = ++nextRequestId;
        persisted.HeaderData = header;
        Enqueue(persisted);
        SaveRequests();
    }

    /// <summary>
    /// Adds a request behind the queued ones, walking back from the newest: an older request the new
    /// one supersedes is dropped, the new one is dropped if an older one makes it needless, and the
    /// walk stops where a request says it cannot go further back.
    /// </summary>
    private void Enqueue(IPersistedNetworkRequest request)
    {
        for (int i = NetworkRequests.Count - 1; i >= 0; i--)
        {
            var supercedability = NetworkRequests[i].IsSupercededBy(request);
            if (supercedability == NetworkRequestSupercedability.Supercedes)
            {
                NetworkRequests.RemoveAt(i);
            }
            else if (supercedability == NetworkRequestSupercedability.NewerShouldBeDiscarded)
            {
                return;
            }
            else if (supercedability == NetworkRequestSupercedability.CannotGoFurtherBack)
            {
                break;
            }
        }
        NetworkRequests.Add(request);
    }

    private void Dispatch()
    {
        bool changed = false;
        foreach (var request in NetworkRequests.ToArray())
        {
            if (!request.IsValid())
            {
                Logger.WarnCh("net", "Dropping a request that is no longer valid:", request);
                NetworkRequests.Remove(request);
                changed = true;
                continue;
            }
            bool sendNow = request.DoesSendProfile() && ProfileUtil.Profile != null && ProfileUtil.Profile.SendRequested;
            if (request.ShouldWaitForDispatch() && !sendNow)
            {
                continue;
            }
            NetworkRequests.Remove(request);
            AwaitingResponses.Add(request);
            if (request.DoesSendProfile())
            {
                LastProfileSendTime = DateTime.UtcNow;
                ProfileUtil.Profile.SendRequested = false;
            }
            ConnectionProvider.GameService.Queue(request);
            changed = true;
        }
        if (changed)
        {
            SaveRequests();
        }
    }

    /// <summary>An answered request is done; one whose message got no answer waits to be sent again.</summary>
    private void CheckAwaiting()
    {
        bool changed = false;
        var failed = new List<IPersistedNetworkRequest>();
        foreach (var request in AwaitingResponses.ToArray())
        {
            if (!NetworkUtil.IsFinished(request))
            {
                continue;
            }
            AwaitingResponses.Remove(request);
            if (request.CallStatus.Status == com.torvinex.network.NetworkCallStatus.Failed)
            {
                failed.Add(request);
            }
            changed = true;
        }
        // Failed requests go back to the front of the queue in the order they were sent.
        NetworkRequests.InsertRange(0, failed);
        if (changed)
        {
            SaveRequests();
        }
    }

    private void OnProfileSaved(SaveEvent save)
    {
        var profile = ProfileUtil.Profile;
        if (profile != null && !string.IsNullOrEmpty(profile.ServerClide))
        {
            Queue(new UpdateProfileAuditCommand());
        }
    }

    /// <summary>
    /// The server's copy of the profile, from a sync. A server that has no profile of the player yet
    /// keeps the local one, which is then sent; so does a local profile whose changes wait in the
    /// queue to be sent. Otherwise the server's profile becomes the current one.
    /// </summary>
    public void RecievedPlayerProfile(UserProfileTO to, bool restorePending, bool isDebug, bool isLegend, bool isIAPBlocked)
    {
        var util = ProfileUtil;
        var clide = ConnectionProvider.Services.Authentication.Clide;
        bool serverHasProfile = to != null && (to.Vehicles.Length > 0 || !string.IsNullOrEmpty(to.Name));
        bool localChangesPending = NetworkRequests.Concat(AwaitingResponses).Any(r => r.DoesSendProfile());
        if (serverHasProfile && !localChangesPending)
        {
            var received = PlayerProfile.FromTO(to, util.CurrentProfileBus);
            received.ServerClide = clide;
            received.Stats.RecordLogin(ServerTime.Now);
            received.PostLoadProfileChecks();
            util.SetProfile(received);
            received.MarkDirty();
        }
        else
        {
            util.Profile.ServerClide = clide;
            util.Profile.MarkDirty(false, true);
        }
        util.CurrentProfileBus.Fire(new UserProfileReceived());
    }

    public void RecievedLeagueRoom(LeagueRoomTO room)
    {
        if (room != null)
        {
            hasLeagueRoom = true;
            LeagueRoom.RecieveNewData(room);
        }
    }

    public void SyncCommandCompleted()
    {
        HaveDoneInitialSync = true;
        Logger.InfoCh("net", "Synced as", ConnectionProvider.Services.Authentication.Clide);
    }

    /// <summary>Asks for a place in the league room of the player's tier when the sync brought none.</summary>
    public void CheckRequestLeagueRoom()
    {
        if (!hasLeagueRoom)
        {
            RequestLeagueRoom(ProfileUtil.Profile.LeagueTier, false);
        }
    }

    /// <summary>Asks the server for the league room; until the first sync (which brings it) and offline, the cached room is shown.</summary>
    public void RefreshLeaderboardData()
    {
        if (State == NetworkState.Connected && HaveDoneInitialSync)
        {
            RequestLeagueRoom(ProfileUtil.Profile.LeagueTier, false);
        }
        else
        {
            LeagueRoom.StartRefresh();
        }
    }

    public void RequestLeaguePromotion(int tier)
    {
        RequestLeagueRoom(tier, true);
    }

    private void RequestLeagueRoom(int tier, bool promotion)
    {
        var template = GameConfigHandler.Instance.GetLeagueRoom(tier);
        if (template == null)
        {
            Logger.WarnCh("net", "No league room of tier", tier);
            return;
        }
        Queue(new UpdateLeagueRoomRpcCommand(template, promotion));
    }

    private void SaveRequests()
    {
        var saved = new PersistedRequests { requests = AwaitingResponses.Concat(NetworkRequests).Select(r => r.Save()).ToArray() };
        File.WriteAllBytes(RequestsFilePath, saved.ToBytes());
    }

    private void LoadRequests()
    {
        if (!File.Exists(RequestsFilePath))
        {
            return;
        }
        foreach (var saved in ProtoItem.FromBytes<PersistedRequests>(File.ReadAllBytes(RequestsFilePath)).requests)
        {
            IPersistedNetworkRequest request;
            if (saved is PersistedUpdateProfileAudit) request = new UpdateProfileAuditCommand();
            else if (saved is PersistedUpdateLeagueRoom) request = new UpdateLeagueRoomRpcCommand();
            else if (saved is PersistedStartEventMission) request = new StartEventMissionRpcCommand();
            else
            {
                Logger.WarnCh("net", "Dropping a saved request no command sends:", saved.GetType().Name);
                continue;
            }
            request.Load(saved);
            nextRequestId = Math.Max(nextRequestId, saved.id);
            NetworkRequests.Add(request);
        }
    }
}
