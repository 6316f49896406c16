/*
 * Drives the whole game client end to end, either against an in-process GameServer.Server or
 * against a closed port for the offline cases. Each test boots an Engine on a temporary data
 * folder and steps it frame by frame until a condition holds. Tests keep the server and engine in
 * fields so Dispose can shut both down. Boot and BootPlayer replace the engine between phases,
 * which simulates a restart or a second player on the same server. Output goes through
 * ConsoleCapture so tests can assert on log lines. State that the app reads at start, such as
 * player prefs or a saved profile file, must be written before the engine boots.
 */
using System;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.rpc;
using raksha;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.pangolin.ui.alliance;
using com.torvinex.pangolin.ui.alliances;
using com.torvinex.unityui;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets its own temporary
        /// folder here.
        /// </summary>
        private readonly string data = TempDir.Create();
        private GameServer.Server server;
        private Engine engine;

        /// <summary>
        /// Either field may still be null when a test never started a server or engine. The engine
        /// is shut down before the server is disposed.
        /// </summary>
        public void Dispose()
        {
            if (engine != null) engine.Shutdown();
            if (server != null) server.Dispose();
        }

        /// <summary>
        /// beforeBoot runs after the Engine exists but before the app boots. That is the only
        /// window in which settings such as PlayerPrefs can be written so the app sees them at
        /// start.
        /// </summary>
        private void Boot(int port, Action beforeBoot = null)
        {
            engine = new Engine(data, TestResources.WithServerPort(port));
            if (beforeBoot != null) beforeBoot();
            engine.Boot("App", typeof(App));
        }

        /// <summary>
        /// Polls the condition between single engine steps and sleeps 1 ms each time, so real time
        /// passes for the network. The test fails if the condition is not met within 20 seconds of
        /// wall-clock time.
        /// </summary>
        private void StepUntil(Func<bool> done)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                engine.Step(1);
                System.Threading.Thread.Sleep(1);
            }
        }

        [Fact]
        public void LoginAndSyncBringTheServersProfileAndSendChanges()
        {
            // The server is created with 0, and the port it actually uses is read from server.Port
            // when the client boots.
            server = new GameServer.Server(0);
            var clide = server.AddPlayer("cinta-ann", new UserProfileTO
            {
                Name = "Ann",
                Vehicles = new[] { new VehicleProfileTO { id = "car1", Template = "car1" } },
                Resources = new[] { new Resource { type = ResourceType.SoftCurrency1, amount = 900 } }
            });
            using (new ConsoleCapture())
            {
                // The prefs key names the login registered with AddPlayer, so the client signs in
                // as that existing player instead of as a new install.
                Boot(server.Port, () => PlayerPrefs.SetString("prefs.CINTA.local", "cinta-ann"));
                StepUntil(() => App.Instance.Network.HaveDoneInitialSync);

                Assert.Equal("Ann", App.Instance.Profile.Name);
                Assert.Equal(clide, App.Instance.Profile.ServerClide);
                // The server's 900 plus 250. The daily-chest test below expects 250 soft currency
                // from the first sync of a day.
                Assert.Equal(900 + 250, App.Instance.Profile.Resources.Get(ResourceType.SoftCurrency1));

                // A zero interval makes the client send profile changes without waiting.
                GameConfigHandler.Instance.Data.NetworkConfig.ProfileSendNominalInterval = 0;
                Assert.IsType<MainMenu>(App.Instance.RootUI.Dialogs.CurrentDialog).GetComponentInChildren<ProfileWidget>().ChangeName();
                engine.Step(2);
                var dialog = Assert.IsType<NameChangeDialog>(App.Instance.RootUI.Dialogs.CurrentDialog);
                // The typed "Bea!" reaches the server as "Bea", so the exclamation mark is removed
                // before the name is sent.
                dialog.GetComponentInChildren<UnityEngine.UI.InputField>().text = "Bea!";
                dialog.Ready();
                StepUntil(() => server.GetProfile(clide).Name == "Bea");
            }
            // The server also received a profile image path, and the client saved the new name to
            // its local profile file.
            Assert.StartsWith("ProfileImages/", server.GetProfile(clide).ProfileImage);
            Assert.Equal("Bea", ProtoItem.FromBytes<UserProfileTO>(File.ReadAllBytes(PlayerProfileUtil.FilePath)).Name);
        }

        [Fact]
        public void TheLeaderboardRanksThePlayersOfTheRoomAndTheGlobalListPagesThem()
        {
            server = new GameServer.Server(0);
            var ann = server.AddPlayer("cinta-ann", new UserProfileTO { Name = "Ann", Stats = new[] { new StatEntryTO { Stat = StatType.HighScore, Value = 3000 } } });
            using (new ConsoleCapture())
            {
                // The first boot runs in a separate folder as Ann, only so that Ann appears in the
                // league room. After shutdown, Boot on the test's own folder starts a different
                // player, who is renamed Bo.
                engine = new Engine(TempDir.Create(), TestResources.WithServerPort(server.Port));
                PlayerPrefs.SetString("prefs.CINTA.local", "cinta-ann");
                engine.Boot("App", typeof(App));
                StepUntil(() => App.Instance.Network.LeagueRoom.Entries != null && App.Instance.Network.LeagueRoom.Entries.Any(e => e.Clide == ann));
                engine.Shutdown();

                Boot(server.Port);
                StepUntil(() => App.Instance.Network.HaveDoneInitialSync);
                App.Instance.Profile.SetNameAndProfileImage("Bo", string.Empty);
                App.Instance.Profile.UpdateScoreStats(1200);
                App.Instance.Network.RefreshLeaderboardData();
                var content = App.Instance.RootUI.GetComponentInChildren<LeaderboardWidget>().transform.Find("LeaderboardContent");
                StepUntil(() => content.GetComponentsInChildren<LeaderboardElement>().Any(r => r.ScoreText.text == "1,200"));
                var rows = content.GetComponentsInChildren<LeaderboardElement>();
                var texts = rows.Select(r => r.RankText.text + " " + r.NameText.text + " " + r.ScoreText.text).ToList();
                Assert.Equal(GameServer.Server.RoomSize, texts.Count);
                // Samples ranks 1, 5, 12 and 15. Ann's 3000 places fifth and Bo's 1200 places
                // twelfth, and scores are shown with thousands separators.
                Assert.Equal(new[] { "1 Rival 13 4,329", "5 Ann 3,000", "12 Bo 1,200", "15 Rex 333" }, new[] { texts[0], texts[4], texts[11], texts[14] });
                // Only the local player's row, Bo's at index 11, turns on the highlight.
                Assert.True(rows[11].LocalPlayerHighlight.activeSelf);

                var global = new GlobalLeaderboardModel(App.Instance.CoroutineRunner);
                App.Instance.CoroutineRunner.StartProfiledCoroutine("fetch", global.FetchRange(0, 1));
                // In the global list, Ann's 3000 outranks Bo's 1200, so Bo's position is 2.
                StepUntil(() => global.GetMyPosition() == 2);
                Assert.Equal(new[] { ann, App.Instance.Profile.ServerClide }, global.GetRange(0, 2).Select(e => e.Clide));
            }
        }

        [Fact]
        public void TheDevelopersLoginListLogsInAsTheChosenLogin()
        {
            server = new GameServer.Server(0);
            using (new ConsoleCapture())
            {
                // The first boot creates a fresh install, and its clide is remembered so the later
                // login can be compared with it.
                Boot(server.Port);
                StepUntil(() => App.Instance.Network.HaveDoneInitialSync);
                var clide = App.Instance.Profile.ServerClide;
                engine.Shutdown();

                // The "DevLogin" start mode on the same data folder opens a list of known logins
                // plus a new-install choice instead of logging in directly.
                engine = new Engine(data, TestResources.WithServerPort(server.Port, "DevLogin"));
                engine.Boot("App", typeof(App));
                engine.Step(3);
                var list = Assert.IsType<BasicDialog>(App.Instance.RootUI.Dialogs.CurrentDialog);
                var labels = list.GetComponentsInChildren<com.torvinex.unityui.UITextSymbol>().Select(t => t.Text).ToList();
                Assert.Equal(new[] { "on local", "New install" }, labels);
                // Clicking the first entry, the saved local login, must sign in as the same server
                // player as before.
                list.GetComponentsInChildren<com.torvinex.unityui.UITextSymbol>()[0].GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
                StepUntil(() => App.Instance.Network.HaveDoneInitialSync);
                Assert.Equal(clide, App.Instance.Profile.ServerClide);
            }
        }

        /// <summary>The first sync of the day brings the daily chest; its dialog is closed.</summary>
        private void CloseDailyChest()
        {
            StepUntil(() => UnityEngine.Object.FindObjectOfType<UI.Common.CurrencyRewardDialog>() != null);
            UnityEngine.Object.FindObjectOfType<UI.Common.CurrencyRewardDialog>().Close();
            engine.Step(30);
        }

        [Fact]
        public void TheFirstSyncOfTheDayGrantsAndShowsTheDailyChestOnce()
        {
            server = new GameServer.Server(0);
            using (new ConsoleCapture())
            {
                Boot(server.Port);
                // The first boot of a new player on a fresh server is that player's first sync of
                // the day, so the chest dialog appears.
                StepUntil(() => UnityEngine.Object.FindObjectOfType<UI.Common.CurrencyRewardDialog>() != null);
                var chest = UnityEngine.Object.FindObjectOfType<UI.Common.CurrencyRewardDialog>();
                Assert.Equal("Daily Chest", chest.ChestName.text);
                Assert.Equal(3, chest.GetComponentsInChildren<RewardProxy>().Length);
                var profile = App.Instance.Profile;
                Assert.Equal(250, profile.Resources.Get(ResourceType.SoftCurrency1));
                Assert.Equal(5, profile.Resources.Get(ResourceType.PremiumCurrency));
                // The chest holds three rewards: 250 soft currency, 5 premium currency, and a
                // race-limited XP buff good for 3 races.
                Assert.Equal(3, profile.Buffs.GetRemainingRaceAmount(GameConfigHandler.Instance.Data.GlobalConfig.RaceLimitedXpBuffTag));

                // A restart on the same folder and server shows no dialog and leaves both balances
                // unchanged, so the chest is granted only once.
                engine.Shutdown();
                Boot(server.Port);
                StepUntil(() => App.Instance.Network.HaveDoneInitialSync);
                engine.Step(5);
                Assert.Null(UnityEngine.Object.FindObjectOfType<UI.Common.CurrencyRewardDialog>());
                Assert.Equal(250, App.Instance.Profile.Resources.Get(ResourceType.SoftCurrency1));
                Assert.Equal(5, App.Instance.Profile.Resources.Get(ResourceType.PremiumCurrency));
            }
        }

        [Fact]
        public void AShopPurchaseStaysUnpaidAndGrantsNothing()
        {
            server = new GameServer.Server(0);
            using (var console = new ConsoleCapture())
            {
                Boot(server.Port);
                // The daily chest dialog is closed first so the shop can be opened on top of the
                // main menu.
                CloseDailyChest();
                int gems = App.Instance.Profile.Resources.Get(ResourceType.PremiumCurrency);
                App.Instance.OpenShopMenu("test");
                engine.Step(2);
                var shop = Assert.IsType<ShopDialog>(App.Instance.RootUI.Dialogs.CurrentDialog);
                // Pressing "Gem Pack" starts a purchase, and the test waits until a BasicDialog
                // replaces the shop.
                shop.GetComponentsInChildren<ShopItem>().First(i => i.Title.text == "Gem Pack").Button.OnClick.Invoke();
                StepUntil(() => App.Instance.RootUI.Dialogs.CurrentDialog is BasicDialog);
                // The log reports the purchase as Unpaid, and the premium balance stays as it was
                // before the purchase.
                Assert.Contains("Purchase of shop-gem-pack Unpaid", console.Out.ToString());
                Assert.Equal(gems, App.Instance.Profile.Resources.Get(ResourceType.PremiumCurrency));
            }
        }

        [Fact]
        public void ErrorsFromTheServerReachTheCommand()
        {
            server = new GameServer.Server(0);
            using (new ConsoleCapture())
            {
                Boot(server.Port);
                StepUntil(() => App.Instance.Network.HaveDoneInitialSync);

                var start = new FailingStart();
                // The command is queued after the initial sync, so it is sent over a live
                // connection.
                App.Instance.Network.Queue(start);
                StepUntil(() => start.Error != null);
                // The server's NotFound code is handed to the command's ReceivedError.
                Assert.Equal(GameServer.Server.NotFound, start.Error.code);

                LoginResult result = null;
                // Logging in with an unknown username ends with the Unknown result code.
                App.Instance.LoginManager.UsernameLogin(new QuickLogin { username = "nobody", environment = "local" }, r => result = r);
                StepUntil(() => result != null);
                Assert.Equal(LoginResult.Code.Unknown, result.code);
            }
        }

        /// <summary>
        /// Starts an event with an empty event id. It records any error it receives instead of just
        /// ignoring the response, and returns true from ReceivedError.
        /// </summary>
        private class FailingStart : StartEventCommand
        {
            public RpcError Error;

            public FailingStart() : base(string.Empty, response => { })
            {
            }

            public override bool ReceivedError(RpcError error)
            {
                Error = error;
                return true;
            }
        }

        [Fact]
        public void WithoutAServerTheGamePlaysOffline()
        {
            string output;
            // A league cache cut off while it was written gives way to the offline bots.
            File.WriteAllText(Path.Combine(data, "LeagueCache.json"), "[{\"Clide\":");
            using (var console = new ConsoleCapture())
            {
                // Nothing listens on a closed port, so the connection attempt fails and the game
                // goes offline.
                Boot(TestResources.ClosedPort());
                engine.Step(5);
                output = console.Out.ToString();
            }
            Assert.Equal(NetworkManager.NetworkState.NotConnected, App.Instance.Network.State);
            Assert.Contains("Playing offline: NoConnection", output);
            Assert.Equal("car1", App.Instance.Profile.Garage.CurrentVehicle.Template);
            // Offline, the league room is filled with 15 entries even though the cached league
            // file is corrupt.
            Assert.Equal(15, App.Instance.Network.LeagueRoom.Entries.Count);
        }

        [Fact]
        public void QueuedRequestsSupersedeEachOtherAndSurviveARestart()
        {
            // With a closed port, nothing queued is ever sent, so the queue can be inspected and
            // reloaded after a restart.
            int port = TestResources.ClosedPort();
            using (new ConsoleCapture())
            {
                Boot(port);
                var network = App.Instance.Network;
                var bronze = GameConfigHandler.Instance.GetLeagueRoom(1);
                var silver = GameConfigHandler.Instance.GetLeagueRoom(2);

                network.Queue(new UpdateLeagueRoomRpcCommand(bronze, false));
                network.Queue(new UpdateLeagueRoomRpcCommand(silver, true));
                network.Queue(new UpdateLeagueRoomRpcCommand(bronze, false));
                network.Queue(new StartEventMissionRpcCommand("summer", "m1"));
                // The three league-room updates collapse into one. The one that remains is the
                // promoted silver update, even though a bronze update was queued after it. The
                // event-mission command is kept alongside it.
                Assert.Equal(2, network.NetworkRequests.Count);

                engine.Shutdown();
                // Booting again on the same data folder restores the queue, which shows that
                // pending requests are saved to disk.
                Boot(port);
            }
            Assert.Equal(new[] { "UpdateLeagueRoomRpcCommand tier=2 beingPromoted=True", "StartEventMissionRpcCommand eventId: summer missionId: m1" },
                App.Instance.Network.NetworkRequests.Select(r => r.ToString()));
        }

        [Fact]
        public void FailedRequestsReturnToTheFrontOfTheQueueInTheOrderSent()
        {
            using (new ConsoleCapture())
            {
                Boot(TestResources.ClosedPort());
                var network = App.Instance.Network;
                // A single call object marked Failed is shared by both commands below, which
                // places them in the awaiting list as failed sends.
                var failed = new com.torvinex.network.NetworkCall { Status = com.torvinex.network.NetworkCallStatus.Failed };
                network.Queue(new StartEventMissionRpcCommand("winter", "m3"));
                foreach (var id in new[] { "m1", "m2" })
                {
                    network.AwaitingResponses.Add(new StartEventMissionRpcCommand("summer", id) { CallStatus = failed });
                }
                // One step is enough for the manager to move failed awaiting commands back into
                // the request queue.
                engine.Step(1);
            }
            // The failed m1 and m2 go back ahead of the already queued m3, in the order they were
            // sent.
            Assert.Equal(new[] { "m1", "m2", "m3" },
                App.Instance.Network.NetworkRequests.Select(r => r.ToString().Split(' ').Last()));
        }

        /// <summary>A player of its own data folder, level 2 with 200 soft currency, logged in and synced.</summary>
        private void BootPlayer(string folder, string name, string startMode = "Online")
        {
            // Each player keeps its own folder, so switching players is just booting a different
            // folder.
            Directory.CreateDirectory(folder);
            var saved = new UserProfileTO
            {
                Name = name,
                Vehicles = new[] { new VehicleProfileTO { id = "car1", Template = "car1" } },
                CurrentVehicle = "car1",
                Resources = new[] { new Resource { type = ResourceType.Xp, amount = 100 }, new Resource { type = ResourceType.SoftCurrency1, amount = 200 } }
            };
            // The profile is written before boot so the app loads it instead of creating a new
            // player.
            File.WriteAllBytes(Path.Combine(folder, PlayerProfileUtil.FileName), saved.ToBytes());
            // Only one engine runs at a time, so the previous player's app is shut down first.
            if (engine != null) engine.Shutdown();
            // With no server, the closed port keeps the player offline. Online mode waits for the
            // initial sync, while other modes only step three frames.
            engine = new Engine(folder, TestResources.WithServerPort(server != null ? server.Port : TestResources.ClosedPort(), startMode));
            engine.Boot("App", typeof(App));
            if (startMode == "Online") StepUntil(() => App.Instance.Network.HaveDoneInitialSync);
            else engine.Step(3);
        }

        private static SABaseDialog TopDialog
        {
            get { return App.Instance.RootUI.Dialogs.CurrentDialog; }
        }

        private static T Child<T>(Component dialog, string path) where T : Component
        {
            // Transform.Find returns null for a wrong path, so a bad path ends in a null reference
            // rather than an assert failure.
            return dialog.transform.Find(path).GetComponent<T>();
        }

        [Fact]
        public void APlayerAsksToJoinAnAllianceItsLeaderAcceptsAndKicks()
        {
            server = new GameServer.Server(0);
            // Two folders under the test's data folder act as two players sharing one server.
            string ann = Path.Combine(data, "ann"), bo = Path.Combine(data, "bo");
            using (new ConsoleCapture())
            {
                BootPlayer(ann, "Ann");
                Assert.IsType<MainMenu>(TopDialog).OnAllianceButtonPressed();
                engine.Step(2);
                Assert.IsType<NotInAllianceDialog>(TopDialog).ClickCreateAlliance();
                engine.Step(2);
                var create = Assert.IsType<CreateAllianceDialog>(TopDialog);
                create.NameInput.text = "Alpha";
                create.Create();
                StepUntil(() => TopDialog is InAllianceDialog && ((InAllianceDialog)TopDialog).Alliance != null && ((InAllianceDialog)TopDialog).Alliance.Members.Count == 1);
                // The expected balance is the saved 200, plus the 250 that the daily-chest test
                // expects from a first sync, minus 100 once the alliance is created.
                Assert.Equal(200 + 250 - 100, App.Instance.Profile.Resources.Get(ResourceType.SoftCurrency1));
                Assert.Equal("Alpha", Child<Text>(TopDialog, "AllianceName").text);

                BootPlayer(bo, "Bo");
                Alliance[] found = null;
                // "alp" finds "Alpha", and Assert.Single then requires exactly one match.
                App.Instance.Profile.Alliance.Search("alp", a => found = a, AllianceErrorDisplay.Show);
                StepUntil(() => found != null);
                App.Instance.Profile.Alliance.Join(Assert.Single(found), AllianceErrorDisplay.Show);
                StepUntil(() => App.Instance.Profile.Alliance.RequestedAlliance != null);

                // Ann's folder still holds her login, so she returns as the leader and sees Bo's
                // pending request.
                BootPlayer(ann, "Ann");
                Assert.IsType<MainMenu>(TopDialog).OnAllianceButtonPressed();
                engine.Step(2);
                var mine = Assert.IsType<InAllianceDialog>(TopDialog);
                StepUntil(() => mine.Alliance != null && mine.Alliance.MemberRequests.Count == 1);
                mine.Accept(mine.Alliance.MemberRequests[0]);
                StepUntil(() => mine.Alliance.Members.Count == 2);

                BootPlayer(bo, "Bo");
                // Bo's accepted request has turned into membership by the time Bo's next login has
                // synced.
                Assert.NotNull(App.Instance.Profile.Alliance.MyAlliance);
                Assert.IsType<MainMenu>(TopDialog).OnAllianceButtonPressed();
                engine.Step(2);
                var bos = Assert.IsType<InAllianceDialog>(TopDialog);
                StepUntil(() => bos.Alliance != null && bos.Alliance.Members.Count == 2);
                Assert.Equal(new[] { "Ann", "Bo" }, bos.Alliance.Members.Select(m => m.Name).OrderBy(n => n));

                BootPlayer(ann, "Ann");
                bool kicked = false;
                // Each call needs data loaded by the one before it: the alliance, then its
                // members, then the member to kick.
                App.Instance.Profile.Alliance.LoadMyAlliance(() =>
                    App.Instance.Profile.Alliance.LoadMembers(App.Instance.Profile.Alliance.MyAlliance, () =>
                        App.Instance.Profile.Alliance.Kick(App.Instance.Profile.Alliance.MyAlliance.Members.Single(m => m.Name == "Bo"), () => kicked = true, AllianceErrorDisplay.Show),
                        AllianceErrorDisplay.Show));
                StepUntil(() => kicked);
                Assert.Single(App.Instance.Profile.Alliance.MyAlliance.Members);

                bool left = false;
                // Ann leaves as the last member, and afterwards a search for "alp" finds nothing.
                App.Instance.Profile.Alliance.Leave(() => left = true, AllianceErrorDisplay.Show);
                StepUntil(() => left);
                Assert.Null(App.Instance.Profile.Alliance.MyAlliance);
                found = null;
                App.Instance.Profile.Alliance.Search("alp", a => found = a, AllianceErrorDisplay.Show);
                StepUntil(() => found != null);
                Assert.Empty(found);
            }
        }

        [Fact]
        public void AnAllianceErrorReachesItsHandlerAndTheMockModeAnswersWithoutAServer()
        {
            server = new GameServer.Server(0);
            using (new ConsoleCapture())
            {
                BootPlayer(data, "Ann");
                bool created = false;
                // This handler returns false, and success is detected through the AllianceCreated
                // event on the profile bus.
                App.Instance.Profile.Alliance.Create("Alpha", string.Empty, (code, message) => false);
                App.Instance.ProfileUtil.CurrentProfileBus.AddListener<com.torvinex.pangolin.events.AllianceCreated>(e => created = true);
                StepUntil(() => created);
                string error = null;
                // Joining the alliance the player already belongs to produces an error whose
                // message contains "already", and the handler returns true.
                App.Instance.Profile.Alliance.Join(App.Instance.Profile.Alliance.MyAlliance, (code, message) => { error = message; return true; });
                StepUntil(() => error != null);
                Assert.Contains("already", error);
                server.Dispose();
                // Clearing the field makes BootPlayer use a closed port. In Mock mode, answers
                // come without any server.
                server = null;

                BootPlayer(Path.Combine(data, "mock"), "Bo", "Mock");
                Alliance[] recommended = null;
                App.Instance.Profile.Alliance.StartFindRecommendedAlliances(a => recommended = a, AllianceErrorDisplay.Show);
                engine.Step(2);
                // Mock mode answers the recommendation request with three alliances named "Mocked
                // Alliance…" within two steps.
                Assert.Equal(3, recommended.Length);
                Assert.StartsWith("Mocked Alliance", recommended[0].Data.name);
            }
        }

        /// <summary>The server's answer to a request the player makes in process (another client of that player).</summary>
        private T Request<T>(string clide, string service, int rpcType, ProtoItem body) where T : ProtoItem, new()
        {
            // Wraps server.Request, which returns raw bytes, and decodes them into the expected
            // response type.
            return ProtoItem.FromBytes<T>(server.Request(clide, service, rpcType, body));
        }

        [Fact]
        public void TheLeadersAcceptReachesTheWaitingPlayerAndMissedNotificationsComeAfterAReconnect()
        {
            server = new GameServer.Server(0);
            var ann = server.AddPlayer("cinta-ann", new UserProfileTO { Name = "Ann" });
            // Ann creates the alliance directly on the server, with no client of her own running.
            var alpha = Request<com.torvinex.alliances.rpc.CreateAllianceResponse>(ann, "allianceservice", (int)com.torvinex.alliances.headers.RpcType.CreateAlliance, new com.torvinex.alliances.rpc.CreateAllianceRequest
            {
                data = new com.torvinex.alliances.model.AllianceDataTO { name = "Alpha" },
                type = com.torvinex.alliances.model.AllianceType.ByRequest,
                player = new com.torvinex.alliances.model.AllianceMemberDataTO { clide = ann, name = "Ann" }
            }).alliance;
            using (var console = new ConsoleCapture())
            {
                BootPlayer(data, "Bo");
                var alliance = App.Instance.Profile.Alliance;
                var target = new Alliance();
                target.PopulateFromTO(alpha);
                alliance.Join(target, AllianceErrorDisplay.Show);
                // The wait covers both the pending request and the logged subscribe, so the accept
                // below goes out to a client that is already listening.
                StepUntil(() => alliance.RequestedAlliance != null && console.Out.ToString().Contains("SubscribeCommand"));
                engine.Step(5);
                bool joined = false;
                // The listener is attached before the accept is sent, so the join event cannot be
                // missed.
                App.Instance.ProfileUtil.CurrentProfileBus.AddListener<com.torvinex.pangolin.events.AllianceJoined>(e => joined = true);
                Request<com.torvinex.alliances.rpc.AcceptJoinAllianceResponse>(ann, "allianceservice", (int)com.torvinex.alliances.headers.RpcType.AcceptJoinAllianceRequest,
                    new com.torvinex.alliances.rpc.AcceptJoinAllianceRequest { allianceId = alpha.id, clide = App.Instance.Profile.ServerClide });
                StepUntil(() => joined);
                Assert.Equal(alpha.id, alliance.MyAlliance.Id);
                Assert.Null(alliance.RequestedAlliance);
                Assert.Equal("Bo", alliance.MyMember.Name);

                // A zero wait lets the client reconnect right away after the server drops it.
                App.Instance.Network.MininumConnectionAttemptWait = TimeSpan.Zero;
                server.DropConnections();
                StepUntil(() => App.Instance.Network.State != NetworkManager.NetworkState.Connected);
                // The rename happens while the client is disconnected, so it only reaches the
                // client after the reconnect, as the logged notification shows.
                Request<com.torvinex.alliances.rpc.UpdateAllianceDataResponse>(ann, "allianceservice", (int)com.torvinex.alliances.headers.RpcType.UpdateAllianceName,
                    new com.torvinex.alliances.rpc.UpdateAllianceNameRequest { allianceId = alpha.id, data = "Beta" });
                StepUntil(() => alliance.MyAlliance.Data.name == "Beta");
                Assert.Contains("Notification AllianceInfoUpdatedNotification on " + alpha.id, console.Out.ToString());
            }
        }

        [Fact]
        public void APollBringsATopicsNotificationsInOrderWithoutRepeats()
        {
            server = new GameServer.Server(0);
            var ann = server.AddPlayer("cinta-ann", new UserProfileTO { Name = "Ann" });
            // "B" is sent twice with the same id, so the client must deliver it only once.
            foreach (var name in new[] { "A", "B", "B" })
            {
                server.Request(ann, "notificationservice", (int)com.torvinex.common.notification.commands.RpcType.SendNotification, new com.torvinex.common.notification.commands.SendNotification
                {
                    topicId = "lobby",
                    notification = new com.torvinex.alliances.notifications.PlayerInfoUpdatedNotification
                    {
                        id = "lobby-" + name,
                        timestampMsecs = name == "A" ? 1000 : 2000,
                        player = new com.torvinex.alliances.model.AllianceMemberTO { data = new com.torvinex.alliances.model.AllianceMemberDataTO { name = name } }
                    }
                });
            }
            using (new ConsoleCapture())
            {
                BootPlayer(data, "Bo");
                var names = new System.Collections.Generic.List<string>();
                var topic = App.Instance.Notifications.AddTopic("lobby", DateTime.UtcNow - RakshaConstants.Epoch, 50);
                topic.Register<com.torvinex.alliances.notifications.PlayerInfoUpdatedNotification>(n => names.Add(n.player.data.name));
                // Both distinct notifications arrive in the order they were sent.
                StepUntil(() => names.Count == 2);
                // Ten more steps give any repeated delivery of "B" a chance to appear before the
                // assert.
                engine.Step(10);
                Assert.Equal(new[] { "A", "B" }, names);
            }
        }

        [Fact]
        public void AFailedPollDoesNotStopLaterPolls()
        {
            server = new GameServer.Server(0);
            using (var console = new ConsoleCapture())
            {
                BootPlayer(data, "Bo");
                // A separate polling manager with a zero interval polls on every opportunity,
                // apart from the app's own manager.
                var manager = new NotificationManager(App.Instance, new NotificationConfiguration { Mode = NotificationConfiguration.NotificationMode.Polling, PollInterval = TimeSpan.Zero },
                    App.Instance.Network.ConnectionProvider.NotificationService);
                var topic = manager.AddTopic("lobby");
                // A maximum fetch size of 0 makes each poll on this topic fail.
                topic.MaxFetchSize = 0;
                manager.Start();
                // More than six pieces after the split means at least six poll attempts were
                // logged, so polling went on after failures.
                StepUntil(() => console.Out.ToString().Split("type Poll").Length > 6);
                topic.MaxFetchSize = 50;
                // Restoring a fetch size of 50 lets a later poll succeed, which shows the earlier
                // failures did not stop polling.
                StepUntil(() => console.Out.ToString().Contains("polled notifications lobby"));
                // The manager is stopped so it does not keep polling after the test ends.
                manager.Stop();
            }
        }
    }
}
