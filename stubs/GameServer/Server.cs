// Stand-in for the game's server: a plain replacement that lets the client play online here, not a
// rebuild. It listens on 127.0.0.1 (TCP, no TLS) and speaks the client's own frames and messages
// (it uses the game's message classes): the user service logs players in (a new device token gets a
// new player id, token and ticket; a known one logs in again; a username logs in as the player of
// that name), and the game service answers the game's requests from what it keeps in memory: the
// profile each player last sent, and who is in which league room; a room is answered with its
// players and filled up to 15 rows with bots made as the client's offline room makes them (from the
// game config it is built with: GlobalConfig.DefaultBots, then "Rival N"; scores at steps of the
// room's BossScoreToBeat / 15), which are no stored players; the global top list is paged
// from the stored profiles by high score. A purchase is never paid. The alliance service keeps the
// alliances, their members and join requests in memory (Alliances.cs), and sync tells each player's
// alliance and pending request. The notification service keeps topics and subscriptions in memory
// and pushes notifications on the connection each player last used (Notifications.cs). A plain rule
// of this stand-in hands out rewards: a player's first sync of each day (by the server's UTC date)
// brings the rewards of the config's ServerAwardedChestConfig chest (the daily chest).
// Left out: events, other rewards, TLS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using raksha;

namespace GameServer
{
    public partial class Server : IDisposable
    {
        public const int NotLoggedIn = 401;
        public const int NotFound = 404;
        public const int RoomSize = 15;

        private class Account
        {
            public string Clide;
            public string Cinta;
        }

        private readonly TcpListener listener;
        private readonly TextWriter log;
        private readonly object gate = new object();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly Dictionary<string, Account> accountsByCinta = new Dictionary<string, Account>();
        private readonly Dictionary<string, string> clidesByTicket = new Dictionary<string, string>();
        private readonly Dictionary<string, byte[]> profiles = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, string> roomOfPlayer = new Dictionary<string, string>();
        private readonly Dictionary<string, DateTime> dailyChestDay = new Dictionary<string, DateTime>();
        private readonly GameConfig config = JsonFx.Json.JsonReader.Deserialize<GameConfig>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameConfig.json")));
        private int nextPlayer;
        private volatile bool stopped;

        public Server(int port, TextWriter log = null)
        {
            this.log = log ?? TextWriter.Null;
            config.SetRootOfAll();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
        }

        public int Port { get; private set; }

        /// <summary>A player the server knows already, with the profile it holds; returns the player's id.</summary>
        public string AddPlayer(string cinta, UserProfileTO profile)
        {
            lock (gate)
            {
                var account = NewAccount(cinta);
                if (profile != null) StoreProfile(account.Clide, profile);
                return account.Clide;
            }
        }

        /// <summary>The profile the player last sent, or null.</summary>
        public UserProfileTO GetProfile(string clide)
        {
            lock (gate)
            {
                return GetProfileUnlocked(clide);
            }
        }

        /// <summary>
        /// One request of a batched service ("gameservice", "allianceservice", "notificationservice") made
        /// as the player in process, as another client of that player would make it; returns the answer's
        /// body, or throws with the error's message.
        /// </summary>
        public byte[] Request(string clide, string service, int rpcType, ProtoItem body)
        {
            var batch = new BatchRequest { requests = new[] { new Request { id = 1, rpcType = rpcType, body = body.ToBytes() } } };
            BatchResponse response;
            List<Connection> pushed;
            lock (gate)
            {
                response = service == "allianceservice" ? HandleAlliances(clide, batch)
                    : service == "notificationservice" ? HandleNotifications(clide, batch) : HandleGame(clide, string.Empty, batch);
                pushed = TakePushTargets();
            }
            pushed.ForEach(c => c.FlushPushes());
            var answer = response.responses[0];
            if (answer.error != null) throw new InvalidOperationException(answer.error.message);
            return answer.body;
        }

        /// <summary>Cuts every client's connection, as a lost network would; the clients may connect again.</summary>
        public void DropConnections()
        {
            lock (gate)
            {
                clients.ForEach(c => c.Close());
            }
        }

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
            lock (gate)
            {
                clients.ForEach(c => c.Dispose());
            }
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return;
                }
                lock (gate)
                {
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer connection" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            // An answer and the pushes after it are small frames written back to back: send each at once.
            client.NoDelay = true;
            var stream = client.GetStream();
            var connection = new Connection(stream);
            try
            {
                byte[] headerBytes, payload;
                while (SocketNetwork.ReadFrame(stream, out headerBytes, out payload))
                {
                    var header = ProtoItem.FromBytes<ClientServerMessageHeader>(headerBytes);
                    var answer = new ServerClientMessageHeader { tokenid = header.tokenid };
                    byte[] reply;
                    List<Connection> pushed;
                    lock (gate)
                    {
                        reply = Handle(header, payload, answer, connection);
                        pushed = TakePushTargets();
                    }
                    try
                    {
                        connection.Write(answer, reply);
                    }
                    finally
                    {
                        // Pushes the request caused are written after the gate is released, each under its client's write lock.
                        pushed.ForEach(c => c.FlushPushes());
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is FormatException)
            {
            }
            lock (gate)
            {
                clients.Remove(client);
                ForgetConnection(connection);
            }
            client.Dispose();
        }

        private byte[] Handle(ClientServerMessageHeader header, byte[] payload, ServerClientMessageHeader answer, Connection connection)
        {
            if (header.service == "userservice")
            {
                return HandleUser(ProtoItem.FromBytes<BaseReq>(payload)).ToBytes();
            }
            string clide;
            if (!clidesByTicket.TryGetValue(header.ticket ?? string.Empty, out clide))
            {
                answer.status = NotLoggedIn;
                answer.errorMessage = "not logged in";
                return null;
            }
            RememberConnection(clide, connection);
            if (header.service == "gameservice")
            {
                return HandleGame(clide, header.ticket, ProtoItem.FromBytes<BatchRequest>(payload)).ToBytes();
            }
            if (header.service == "allianceservice")
            {
                return HandleAlliances(clide, ProtoItem.FromBytes<BatchRequest>(payload)).ToBytes();
            }
            if (header.service == "notificationservice")
            {
                return HandleNotifications(clide, ProtoItem.FromBytes<BatchRequest>(payload)).ToBytes();
            }
            answer.status = NotFound;
            answer.errorMessage = "no service " + header.service;
            return null;
        }

        private Account NewAccount(string cinta)
        {
            var account = new Account { Clide = "player-" + (++nextPlayer), Cinta = string.IsNullOrEmpty(cinta) ? Guid.NewGuid().ToString("N") : cinta };
            accountsByCinta[account.Cinta] = account;
            return account;
        }

        private BaseResp HandleUser(BaseReq request)
        {
            var response = new BaseResp { id = request.id, type = request.type };
            if (request.type != ReqRepType.AllInOneLogin || request.reqAllInOneLogin == null)
            {
                response.status = ReqRepStatus.Error;
                response.errorMessage = "unsupported request " + request.type;
                return response;
            }
            var login = request.reqAllInOneLogin;
            Account account;
            if (!string.IsNullOrEmpty(login.username))
            {
                account = accountsByCinta.Values.FirstOrDefault(a => Name(a.Clide) == login.username);
                if (account == null)
                {
                    response.status = ReqRepStatus.Error;
                    response.errorMessage = "no player named " + login.username;
                    return response;
                }
            }
            else if (!string.IsNullOrEmpty(login.cinta) && accountsByCinta.TryGetValue(login.cinta, out account))
            {
            }
            else
            {
                account = NewAccount(null);
            }
            var ticket = Guid.NewGuid().ToString("N");
            clidesByTicket[ticket] = account.Clide;
            log.WriteLine("[server] " + account.Clide + " logged in");
            response.status = ReqRepStatus.OK;
            response.clide = account.Clide;
            response.respAllInOneLogin = new RespAllInOneLogin { authenticationTicket = ticket, cinta = account.Cinta };
            return response;
        }

        private BatchResponse HandleGame(string clide, string ticket, BatchRequest batch)
        {
            return AnswerBatch(batch, request => HandleGameRequest(clide, (RpcType)request.rpcType, request.body), "cannot handle request type ",
                new ResponseHeader().ToBytes(), new BatchResponseHeader { authenticationTicket = ticket }.ToBytes());
        }

        /// <summary>
        /// A batch's answer: each request answered with what handle returns, or with an RpcError: NotFound when
        /// handle has no answer for its type, the refusal's code when handle refuses it.
        /// </summary>
        private static BatchResponse AnswerBatch(BatchRequest batch, Func<Request, ProtoItem> handle, string unknownType, byte[] responseHeader, byte[] batchResponseHeader)
        {
            var responses = batch.requests.Select(request =>
            {
                var response = new Response { id = request.id, header = responseHeader };
                try
                {
                    var body = handle(request);
                    if (body == null)
                    {
                        response.error = new RpcError { code = NotFound, message = unknownType + request.rpcType };
                    }
                    else
                    {
                        response.body = body.ToBytes();
                    }
                }
                catch (Refusal refusal)
                {
                    response.error = new RpcError { code = refusal.Code, message = refusal.Message };
                }
                return response;
            }).ToArray();
            return new BatchResponse { id = batch.id, header = batchResponseHeader, responses = responses };
        }

        private ProtoItem HandleGameRequest(string clide, RpcType type, byte[] body)
        {
            switch (type)
            {
                case RpcType.Ping:
                case RpcType.StartEventMission:
                    return new ProtoItem();
                case RpcType.Sync:
                    string room;
                    return new SyncResp
                    {
                        userProfile = GetProfileUnlocked(clide) ?? new UserProfileTO { ServerClide = clide },
                        leagueRoom = roomOfPlayer.TryGetValue(clide, out room) ? Room(room) : null,
                        alliance = AllianceOf(clide),
                        requestedAlliance = RequestedAllianceOf(clide),
                        allianceMember = MemberOf(clide),
                        rewards = DailyRewards(clide)
                    };
                case RpcType.UpdateProfileAudit:
                    var audit = ProtoItem.FromBytes<UpdateProfileAudit>(body);
                    if (audit.userProfile != null) StoreProfile(clide, audit.userProfile);
                    return new ProtoItem();
                case RpcType.UpdateLeagueRoom:
                    var update = ProtoItem.FromBytes<UpdateLeagueRoomReq>(body);
                    if (update.profile != null) StoreProfile(clide, update.profile);
                    roomOfPlayer[clide] = update.tierId;
                    return new UpdateLeagueRoomResp { leagueRoom = Room(update.tierId) };
                case RpcType.StartEvent:
                    var start = ProtoItem.FromBytes<StartEventReq>(body);
                    return string.IsNullOrEmpty(start.eventId) ? null : new StartEventResp { result = StartEventResult.Started };
                case RpcType.GetLeaderboard:
                    return Leaderboard(clide, ProtoItem.FromBytes<GetLeaderboardReq>(body));
                case RpcType.StartPurchase:
                    return new StartPurchaseResp { result = StartPurchaseResult.Unpaid };
                default:
                    return null;
            }
        }

        /// <summary>The daily chest's rewards at the player's first sync of the day, else none.</summary>
        private Reward[] DailyRewards(string clide)
        {
            DateTime day;
            if (dailyChestDay.TryGetValue(clide, out day) && day == DateTime.UtcNow.Date)
            {
                return new Reward[0];
            }
            dailyChestDay[clide] = DateTime.UtcNow.Date;
            var chest = config.GlobalConfig.ServerAwardedChestConfig;
            log.WriteLine("[server] the daily chest " + chest.id + " for " + clide);
            return chest.GetRewards();
        }

        private void StoreProfile(string clide, UserProfileTO profile)
        {
            profile.ServerClide = clide;
            profiles[clide] = profile.ToBytes();
            log.WriteLine("[server] stored the profile of " + clide + " (\"" + profile.Name + "\")");
        }

        private UserProfileTO GetProfileUnlocked(string clide)
        {
            byte[] bytes;
            return profiles.TryGetValue(clide, out bytes) ? ProtoItem.FromBytes<UserProfileTO>(bytes) : null;
        }

        private string Name(string clide)
        {
            var profile = GetProfileUnlocked(clide);
            return profile != null ? profile.Name : null;
        }

        /// <summary>The room's players, then bots up to RoomSize rows, scored at steps of the room's BossScoreToBeat / RoomSize.</summary>
        private LeagueRoomTO Room(string roomId)
        {
            var entries = roomOfPlayer.Where(p => p.Value == roomId).Select(p => Entry(p.Key)).ToList();
            long interval = config.GetLeagueRoomDatabaseById(roomId).BossScoreToBeat / RoomSize;
            var bots = config.GlobalConfig.DefaultBots;
            for (int i = 0; entries.Count < RoomSize; i++)
            {
                var bot = i < bots.Length ? bots[i] : null;
                entries.Add(new LeagueRoomEntryTO
                {
                    Clide = "bot" + i,
                    Score = interval * (i + 1),
                    PlayerInfo = new LeagueRoomPlayerInfoTO
                    {
                        Name = bot == null || string.IsNullOrEmpty(bot.name) ? "Rival " + (i + 1) : bot.name,
                        ProfileImage = bot == null || string.IsNullOrEmpty(bot.picture) ? "ProfileImages/missing" : bot.picture,
                        Level = 1
                    }
                });
            }
            return new LeagueRoomTO { id = roomId, Entries = entries.ToArray() };
        }

        /// <summary>A page of all players with a stored profile by high score, and the asking player's place (from 1) when asked.</summary>
        private GetLeaderboardResp Leaderboard(string clide, GetLeaderboardReq page)
        {
            var ranked = profiles.Keys.Select(Entry).OrderByDescending(e => e.Score).ThenBy(e => e.Clide, StringComparer.Ordinal).ToList();
            int mine = ranked.FindIndex(e => e.Clide == clide);
            return new GetLeaderboardResp
            {
                Players = ranked.Skip(page.offset).Take(page.count).ToArray(),
                MyPosition = page.includeMyPosition && mine >= 0 ? mine + 1 : -1
            };
        }

        /// <summary>A player's row: the high score, name, picture and level of the stored profile.</summary>
        private LeagueRoomEntryTO Entry(string clide)
        {
            var profile = GetProfileUnlocked(clide) ?? new UserProfileTO();
            var stats = profile.Stats.Where(s => s != null).ToDictionary(s => s.Stat, s => s.Value);
            long value;
            return new LeagueRoomEntryTO
            {
                Clide = clide,
                Score = stats.TryGetValue(StatType.HighScore, out value) ? value : 0,
                PlayerInfo = new LeagueRoomPlayerInfoTO
                {
                    Name = profile.Name,
                    ProfileImage = profile.ProfileImage,
                    Level = 1 + (int)(stats.TryGetValue(StatType.Level, out value) ? value : 0)
                }
            };
        }
    }
}
