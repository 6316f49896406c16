using System;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.unityui;
using raksha;
using UnityEngine;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public class RaceTests : IDisposable
    {
        /// <summary>The pointer's x on the 1920 wide screen for the lane at -187 across the track.</summary>
        private const float SecondLaneX = 576f;

        /// <summary>
        /// Serves as the engine's data directory for every Boot in the test, and is read back to
        /// check the saved profile.
        /// </summary>
        private readonly string data = TempDir.Create();
        /// <summary>
        /// Collects console output for the tests that check log lines such as analytics or shop
        /// messages.
        /// </summary>
        private readonly ConsoleCapture console = new ConsoleCapture();
        /// <summary>
        /// Only the league test sets this. A null value tells Dispose and StepUntil that no server
        /// is running.
        /// </summary>
        private GameServer.Server server;
        /// <summary>
        /// Each Boot replaces this. Tests that boot twice call Shutdown first.
        /// </summary>
        private Engine engine;

        public void Dispose()
        {
            if (engine != null) engine.Shutdown();
            if (server != null) server.Dispose();
            console.Dispose();
        }

        /// <summary>
        /// Builds resources that point at the port. editResources gets that resource directory
        /// before the Engine reads it, for example to add DebugSettings.json. The seed defaults to
        /// 3. Two frames are stepped so App is running before the test looks at Top.
        /// </summary>
        private void Boot(int port, int seed = 3, Action<string> editResources = null)
        {
            var resources = TestResources.WithServerPort(port);
            if (editResources != null) editResources(resources);
            engine = new Engine(data, resources, seed);
            engine.Boot("App", typeof(App));
            engine.Step(2);
        }

        /// <summary>
        /// done is checked before each frame, so no frame is stepped if it already holds. The test
        /// fails with "timed out" once maxFrames frames have gone by without it. For example, a
        /// maxFrames of 10 allows at most 10 steps.
        /// </summary>
        private void StepUntil(Func<bool> done, int maxFrames = 5000)
        {
            for (int frame = 0; !done(); frame++)
            {
                Assert.True(frame < maxFrames, "timed out");
                engine.Step(1);
                // The sleep gives a running server real time to answer between frames.
                if (server != null) System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// The dialog on top of the stack. The continue test expects null when no dialog is open.
        /// </summary>
        private static SABaseDialog Top
        {
            get { return App.Instance.RootUI.Dialogs.CurrentDialog; }
        }

        /// <summary>
        /// Takes the first UITextSymbol whose Text matches the label exactly and clicks the Button
        /// on that same object. First throws if no label matches.
        /// </summary>
        private static void Click(SABaseDialog dialog, string label)
        {
            dialog.GetComponentsInChildren<UITextSymbol>().First(t => t.Text == label).GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
        }

        /// <summary>The Play button, then a tap on the starting screen.</summary>
        private GameSessionModel StartRace()
        {
            // Five frames bring the session to Starting.
            Assert.IsType<MainMenu>(Top).OnPlayButtonPressed();
            engine.Step(5);
            var session = App.Instance.GameSession;
            Assert.Equal(GameSessionModel.GameState.Starting, session.State);
            // One tap on the starting screen moves the session to Playing.
            engine.Tap();
            engine.Step(1);
            Assert.Equal(GameSessionModel.GameState.Playing, session.State);
            return session;
        }

        [Fact]
        public void ARaceRunsFromThePlayButtonToItsResultsAndBackToTheMenu()
        {
            Boot(TestResources.ClosedPort());
            var session = StartRace();
            int enemies = 0, hits = 0, pickups = 0;
            session.OnVehicleCreated.AddListener(v => enemies++);
            session.OnBulletHitsVehicle.AddListener(e => hits++);
            session.PickupSpawnStrategy.OnPickupCollected.AddListener((p, v) => pickups++);
            // The pointer stays held over the second lane for the whole race.
            engine.PressPointer(new Vector3(SecondLaneX, 900f, 0f));

            // The race runs until the player is out and the session waits in Continue.
            StepUntil(() => session.State == GameSessionModel.GameState.Continue);
            // The message reports the three counts if any of them stayed at zero.
            Assert.True(enemies > 0 && hits > 0 && pickups > 0, enemies + " enemies, " + hits + " hits, " + pickups + " pickups");
            // The continue offer appears after two more frames.
            engine.Step(2);
            var offer = Assert.IsType<BasicDialog>(Top);
            Assert.Contains(offer.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Continue the race for 5 premium currency?");

            // The pointer is let go before clicking, so the held steering does not run on into the
            // finished state.
            engine.ReleasePointer();
            Click(offer, "No, finish");
            Assert.Equal(GameSessionModel.GameState.Finished, session.State);
            // Score and coins are read at the finish so they can be compared with the saved file.
            long score = session.TotalScore;
            int coins = session.SessionResources.Get(ResourceType.SoftCurrency1);
            // The session must end before the after-race dialogs show.
            StepUntil(() => !App.Instance.IsGameActive);
            engine.Step(2);
            var levelUp = Assert.IsType<LevelUpDialog>(Top);
            // The first Continue is followed by frames until CanClose, and a second Continue then
            // closes the level-up dialog.
            levelUp.Continue();
            StepUntil(() => levelUp.CanClose);
            levelUp.Continue();
            engine.Step(3);
            Assert.Equal("Titan", Assert.IsType<TransformUnlockedDialog>(Top).TransformationTitle.text);
            // The transform dialog lies over the main menu, which is at the bottom of the stack.
            Assert.IsType<MainMenu>(App.Instance.RootUI.Dialogs.All.First());

            var saved = ProtoItem.FromBytes<UserProfileTO>(File.ReadAllBytes(Path.Combine(data, PlayerProfileUtil.FileName)));
            Assert.True(saved.Resources.Single(r => r.type == ResourceType.Xp).amount > 0);
            // The saved balance can be higher than the race's coins, because level-up rewards add
            // soft currency too.
            Assert.True(saved.Resources.Single(r => r.type == ResourceType.SoftCurrency1).amount >= coins && coins > 0);
            // The race's total score is saved as the high score.
            Assert.Equal(score, saved.Stats.Single(s => s.Stat == StatType.HighScore).Value);
            Assert.True(saved.Stats.Single(s => s.Stat == StatType.ShotsHit).Value > 0);
        }

        [Fact]
        public void AContinueIsBoughtWithItsCostOrSendsThePlayerToTheShop()
        {
            Boot(TestResources.ClosedPort());
            var session = StartRace();
            var profile = App.Instance.Profile;
            var firstVehicle = session.PlayerVehicle;
            // Killing the player's vehicle ends the run, and the continue offer follows.
            firstVehicle.Health.Kill(new DamageSource(), true);
            StepUntil(() => Top is BasicDialog);
            Assert.Equal(GameSessionModel.GameState.Continue, session.State);
            // The dead vehicle is taken out of the session's vehicles.
            Assert.DoesNotContain(firstVehicle, session.Vehicles);

            // A new profile cannot pay the premium cost. The click opens the shop and logs it, and
            // the session stays in Continue.
            Click(Top, "Continue");
            engine.Step(1);
            Assert.Contains("Shop opened from continue", console.Out.ToString());
            Assert.Equal(GameSessionModel.GameState.Continue, session.State);
            // After the shop closes and 30 frames pass, the offer is back on top.
            Assert.IsType<ShopDialog>(Top).Close();
            engine.Step(30);
            Assert.IsType<BasicDialog>(Top);

            // 7 premium covers the cost of 5 and leaves 2.
            profile.Resources.Add(ResourceType.PremiumCurrency, 7);
            Click(Top, "Continue");
            engine.Step(1);
            Assert.Equal(GameSessionModel.GameState.Playing, session.State);
            Assert.Equal(2, profile.Resources.Get(ResourceType.PremiumCurrency));
            // The continue revives the player vehicle and puts it back in the session.
            Assert.True(session.PlayerVehicle.Health.IsAlive);
            Assert.Contains(session.PlayerVehicle, session.Vehicles);
            // The next continue costs 10.
            Assert.Equal(10, session.GetCurrentContinueCost().amount);
            Assert.Null(Top);
        }

        /// <summary>Buffs on a health of 100, as a vehicle has them.</summary>
        private static Buffable NewBuffable(out Health health)
        {
            // Init comes before the health values are set. Buffable.Init then ties the buffs to
            // this health object.
            health = new Health();
            health.Init();
            health.MaxHealth = health.CurrentHealth = 100;
            var buffs = new Buffable();
            buffs.Init(health);
            return buffs;
        }

        [Fact]
        public void ABossOnTheRoadBringsUpTheBossOverlayAndAHealthBar()
        {
            Boot(TestResources.ClosedPort());
            var session = StartRace();
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<OverlayWidget>());

            // A jump of 30000 in distance brings the boss within 10 frames.
            session.DistanceTravelled += 30000f;
            StepUntil(() => session.BossVehicle != null, 10);
            engine.Step(1);
            Assert.Equal("brute", session.BossVehicle.Template.id);
            var overlay = Assert.Single(UnityEngine.Object.FindObjectsOfType<OverlayWidget>());
            Assert.IsType<BossOverlay>(overlay);
            var bars = UnityEngine.Object.FindObjectsOfType<WorldTrackingUI>().Where(t => t.name.StartsWith("HealthBarPrefabBoss")).ToArray();
            // The boss health bar follows the boss: its world y equals the boss's distance.
            Assert.Equal(session.BossVehicle.Runner.Distance, Assert.Single(bars).transform.position.y);
            // The boss overlay is gone 130 frames later.
            engine.Step(130);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<OverlayWidget>());
        }

        [Fact]
        public void APaletteBoostWithStockIsTheRacesBoostAndOneWithoutIsOffered()
        {
            Boot(TestResources.ClosedPort());
            var profile = App.Instance.Profile;
            // One XpBoost in stock makes the xp tile selected.
            profile.Resources.Add(ResourceType.XpBoost, 1);
            Assert.IsType<MainMenu>(Top).OnPlayButtonPressed();
            engine.Step(5);
            var tiles = UnityEngine.Object.FindObjectsOfType<UI.HUD.RaceBoost.RaceBoostDisplay>();
            Assert.Equal(2, tiles.Length);
            // Tile 0 stands for the first race boost template, and the next asserts show that is
            // the xp boost.
            var xpBoost = GameConfigHandler.Instance.Data.RaceBoostTemplates[0];
            // Added on the starting screen, this xp raises a level-up. The asserts check that no
            // sequence is left pending and that the stocked boost is still selected.
            profile.Resources.Add(ResourceType.Xp, 100);
            engine.Step(2);
            Assert.False(App.Instance.SequenceRunner.HasAnythingToDo());
            Assert.True(profile.RaceBoosts.IsSelected(xpBoost));

            // The second boost has no stock, so tapping its tile opens an upsell dialog tagged
            // with its source.
            tiles[1].Tapped();
            engine.Step(2);
            Assert.Equal("boost_upsell_race-cash-boost", Assert.IsType<BoostUpsellDialog>(Top).Source);
            ((BoostUpsellDialog)Top).Close();
            engine.Step(30);

            // The first tap clears the xp boost and the second selects it again.
            tiles[0].Tapped();
            Assert.False(profile.RaceBoosts.IsSelected(xpBoost));
            tiles[0].Tapped();
            // The tap starts the race, and the chosen boosts are logged.
            engine.Tap();
            engine.Step(1);
            Assert.Equal(GameSessionModel.GameState.Playing, App.Instance.GameSession.State);
            Assert.Contains("boosts: race-xp-boost", console.Out.ToString());
            // The stock is still 1 once the race has started.
            Assert.Equal(1, profile.Resources.Get(ResourceType.XpBoost));
            Assert.True(profile.RaceBoosts.IsSelected(xpBoost));
        }

        [Fact]
        public void ATimedBoostsIndicatorCountsItsTimeDown()
        {
            var clock = new TestClock { Now = new DateTime(2026, 12, 14, 12, 0, 0, DateTimeKind.Utc) };
            ServerTime.Instance = clock;
            try
            {
                // Starts from a profile with one cash-boost that began at the clock's current time
                // and lasts five minutes.
                var saved = new UserProfileTO
                {
                    Vehicles = new[] { new VehicleProfileTO { id = "car1", Template = "car1" } },
                    CurrentVehicle = "car1",
                    ActiveBuffs = new[] { new ActiveBuffTO { PlayerBuffId = "cash-boost", StartTsMs = DateUtils.DateTimeToUnixMs(clock.Now), DurationTicks = TimeSpan.FromMinutes(5).Ticks } }
                };
                File.WriteAllBytes(Path.Combine(data, PlayerProfileUtil.FileName), saved.ToBytes());
                Boot(TestResources.ClosedPort());
                Assert.IsType<MainMenu>(Top).OnPlayButtonPressed();
                // One second into the five minutes, 4m 59s are left.
                clock.Now = clock.Now.AddSeconds(1);
                engine.Step(2);
                var indicators = UnityEngine.Object.FindObjectOfType<TimedPlayerBuffIndicators>();
                var text = indicators.transform.Find("TimedBoost/Time").GetComponent<UnityEngine.UI.Text>();
                Assert.Equal("4m 59s", text.text);

                // At 241 seconds, 59s are left, and the minutes are dropped once they reach zero.
                clock.Now = clock.Now.AddSeconds(240);
                engine.Step(1);
                Assert.Equal("59s", text.text);
                // At 301 seconds the buff is over and its time text is hidden.
                clock.Now = clock.Now.AddSeconds(60);
                engine.Step(1);
                Assert.False(text.gameObject.activeInHierarchy);
            }
            finally
            {
                ServerTime.Instance = null;
            }
        }

        /// <summary>
        /// Both methods read Now, so a test moves time just by assigning Now.
        /// </summary>
        private class TestClock : com.torvinex.servertime.IServerTime
        {
            public DateTime Now;

            public DateTime GetCurrentTime()
            {
                return Now;
            }

            public long GetCurrentTimeLongMs()
            {
                return DateUtils.DateTimeToUnixMs(Now);
            }
        }

        [Fact]
        public void TheMainMenuOffersAVideoEventPastItsCooldownAndWithinItsDailyCount()
        {
            var clock = new TestClock { Now = new DateTime(2026, 12, 14, 12, 0, 0, DateTimeKind.Utc) };
            ServerTime.Instance = clock;
            try
            {
                // Builds a saved offer entry for an event that started the given number of minutes
                // before the clock's time.
                Func<string, int, VideoEntryTO> offered = (id, minutesAgo) => new VideoEntryTO { ActiveEvent = id, StartMs = DateUtils.DateTimeToUnixMs(clock.Now.AddMinutes(-minutesAgo)) };
                // A high score and the completed tutorial keep the onboarding away, so only video
                // logic decides what the menu shows.
                var saved = new UserProfileTO
                {
                    Vehicles = new[] { new VehicleProfileTO { id = "car1", Template = "car1" } },
                    CurrentVehicle = "car1",
                    Stats = new[] { new StatEntryTO { Stat = StatType.HighScore, Value = 1000 } },
                    CompletedTutorials = new[] { "after-first-race" },
                    VideoOffers = new[] { offered("video-gems", 180), offered("video-gems", 90), offered("interstitial", 1) }
                };
                File.WriteAllBytes(Path.Combine(data, PlayerProfileUtil.FileName), saved.ToBytes());

                // The interstitial cools down, so the timed video offer comes; no ad is there to watch.
                Boot(TestResources.ClosedPort());
                engine.Step(3);
                var prompt = UnityEngine.Object.FindObjectOfType<UI.Video.VideoPromptDialog>();
                Assert.Equal("Free gems", prompt.Title.text);
                Assert.True(App.Instance.Profile.Videos.ActiveVideoEntry.HasTimer);
                prompt.Watch();
                engine.Step(3);
                Assert.Contains(Top.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "No video is available right now.");
                Assert.False(UnityEngine.Object.FindObjectOfType<VideoNotification>().Banner.activeSelf);
                // The engine is shut down before the second boot on the same data directory and
                // saved file.
                engine.Shutdown();

                // Two hours on the video has been offered three times today: only the interstitial is
                // offered, and with no ad to play it only tracks its start.
                clock.Now = clock.Now.AddHours(2);
                Boot(TestResources.ClosedPort());
                engine.Step(3);
                Assert.Equal("interstitial", App.Instance.Profile.Videos.ActiveVideoEntry.ActiveEvent);
                Assert.Contains("ad_start {\"ad:type\":\"Interstitial\"", console.Out.ToString());
                Assert.IsType<MainMenu>(Top);
                Assert.Null(UnityEngine.Object.FindObjectOfType<UI.Video.VideoPromptDialog>());
            }
            finally
            {
                ServerTime.Instance = null;
            }
        }

        [Fact]
        public void AnEndOfRaceBoostAddsItsShareOfTheExperienceAndUsesARace()
        {
            // Starts from a profile holding an xp-boost with 3 races left.
            var saved = new UserProfileTO
            {
                Vehicles = new[] { new VehicleProfileTO { id = "car1", Template = "car1" } },
                CurrentVehicle = "car1",
                ActiveBuffs = new[] { new ActiveBuffTO { PlayerBuffId = "xp-boost", RemainingRacesCount = 3 } }
            };
            File.WriteAllBytes(Path.Combine(data, PlayerProfileUtil.FileName), saved.ToBytes());
            Boot(TestResources.ClosedPort());
            var profile = App.Instance.Profile;
            var boost = GameConfigHandler.Instance.Data.GetPlayerBuffTemplateById("xp-boost");
            var session = StartRace();
            // The extra distance gives the race xp to multiply.
            session.DistanceTravelled += 20000f;
            engine.Step(2);
            session.PlayerVehicle.Health.Kill(new DamageSource(), true);
            StepUntil(() => Top is BasicDialog);
            int xp = session.RivalTracking.TotalXP;
            Assert.True(xp > 0);

            Click(Top, "No, finish");
            // The boost adds half the race xp, using integer division. For example, 41 xp gives 41
            // + 20 = 61.
            Assert.Equal(xp + xp / 2, profile.Resources.Get(ResourceType.Xp));
            // Finishing the race uses up one of the 3.
            Assert.Equal(2, profile.Buffs.GetRemainingRaceAmount(boost.Tag));
        }

        [Fact]
        public void HealthSpendsShieldsFirstAndKeepsInvulnerabilityAsACount()
        {
            Boot(TestResources.ClosedPort());
            Health health;
            var buffs = NewBuffable(out health);
            var config = GameConfigHandler.Instance.Data;
            int deaths = 0;
            health.OnDeath.AddListener(source => deaths++);

            buffs.AddBuff(config.GetBuffDatabaseById("shield-buff"));
            // With the shield, a hit of 50 takes only 20 from health, leaving 80.
            Assert.Equal(20f, health.TakeDamage(50, new DamageSource(), false));
            Assert.Equal(80f, health.CurrentHealth);
            // An amount of -45 returns -20, the gap from 80 up to the maximum of 100.
            Assert.Equal(-20f, health.TakeDamage(-45, new DamageSource(), true));

            var invulnerable = config.GetBuffDatabaseById("invulnerable");
            buffs.AddBuff(invulnerable);
            buffs.AddBuff(invulnerable);
            // Invulnerability is counted. After two adds and one remove it still holds, so a hit
            // returns 0 and Kill with false leaves the vehicle alive.
            buffs.RemoveBuff(invulnerable);
            Assert.Equal(0f, health.TakeDamage(30, new DamageSource(), false));
            health.Kill(new DamageSource(), false);
            Assert.True(health.IsAlive);
            // Passing true deals the 30 even while invulnerable.
            Assert.Equal(30f, health.TakeDamage(30, new DamageSource(), true));
            buffs.RemoveBuff(invulnerable);

            // This hit returns 0 and is not applied at once. Health is still 70 after two 0.1
            // ticks, and the vehicle dies on the third.
            Assert.Equal(0f, health.TakeDamage(100, new DamageSource { type = "explosion" }, false, 3));
            health.Tick(0.1f);
            health.Tick(0.1f);
            Assert.Equal(70f, health.CurrentHealth);
            health.Tick(0.1f);
            Assert.False(health.IsAlive);
            // Killing a dead vehicle does not fire OnDeath again.
            health.Kill(new DamageSource(), true);
            Assert.Equal(1, deaths);

            // After PoolReset and Init, the earlier OnDeath listener no longer counts a lethal
            // hit.
            health.PoolReset();
            health.Init();
            health.MaxHealth = health.CurrentHealth = 10;
            health.TakeDamage(10, new DamageSource(), false);
            Assert.Equal(1, deaths);
        }

        [Fact]
        public void TimedBuffsStackToTheirCapRefreshAndExpire()
        {
            Boot(TestResources.ClosedPort());
            Health health;
            var buffs = NewBuffable(out health);
            var rage = new BuffTemplate { id = "rage", lifeTimeType = BuffLifetimeType.Time, duration = 1f, stacks = 2, refreshDurationOnStack = true, damageModifier = 2f, scoreModifier = 1.5f };
            var plain = new BuffTemplate { id = "plain", lifeTimeType = BuffLifetimeType.Permanent };

            buffs.AddBuff(plain);
            // rage stacks to 2, and a third add changes nothing. Stack modifiers multiply: damage
            // 2 × 2 = 4 and score 1.5 × 1.5 = 2.25. The permanent plain buff leaves both at 1.
            buffs.AddBuff(rage);
            buffs.AddBuff(rage);
            buffs.AddBuff(rage);
            Assert.Equal(2, buffs.GetStackCount(rage));
            Assert.Equal(4f, buffs.DamageModifier);
            Assert.Equal(2.25f, buffs.ScoreModifier);

            buffs.Tick(0.8f);
            // The add at 0.8 s refreshes the duration, so both stacks are still there at 1.6 s.
            buffs.AddBuff(rage);
            buffs.Tick(0.8f);
            Assert.Equal(2, buffs.GetStackCount(rage));
            // 1.1 s after the refresh the stacks run out and both modifiers go back to 1.
            buffs.Tick(0.3f);
            Assert.Equal(0, buffs.GetStackCount(rage));
            Assert.Equal(1f, buffs.DamageModifier);
            Assert.Equal(1f, buffs.ScoreModifier);

            // A damage buff hurts every half second, not every frame.
            buffs.AddBuff(new BuffTemplate { id = "burn", lifeTimeType = BuffLifetimeType.Time, duration = 1f, damage = 3 });
            // Sixty frames of 1/60 s make one second. That is two burn hits of 3, taking health
            // from 100 to 94.
            for (int frame = 0; frame < 60; frame++)
            {
                buffs.Tick(1f / 60);
            }
            Assert.Equal(94f, health.CurrentHealth);
        }

        [Fact]
        public void DodgesAreAwardedAfterTheirDelayUnlessTheVehicleIsHit()
        {
            Boot(TestResources.ClosedPort());
            Assert.IsType<MainMenu>(Top).OnPlayButtonPressed();
            engine.Step(2);
            var session = App.Instance.GameSession;
            // The bandit's dodge stat is pointed at DronesUnlocked, so dodges can be counted in
            // the Race scope.
            GameConfigHandler.Instance.GetVehicleById("bandit").DodgedStat = StatType.DronesUnlocked;
            var player = (PlayerVehicleController)session.PlayerVehicle.Controller;
            Func<VehicleModel> enemy = () =>
            {
                var vehicle = session.CreateVehicleModel(false, false, new VehicleProfileTO { id = "bandit", Template = "bandit" });
                vehicle.Runner.Distance = 1000f;
                return vehicle;
            };
            Func<long> dodges = () => session.Player.Stats.Get(StatType.DronesUnlocked, StatScopeType.Race);

            var first = enemy();
            player.HandleDodge(first, Vector3.zero);
            engine.Step(20);
            var second = enemy();
            player.HandleDodge(second, Vector3.zero);
            // The third enemy is dodged and then hit, so its dodge is never awarded.
            var crashed = enemy();
            player.HandleDodge(crashed, Vector3.zero);
            player.HandleCollision(crashed);
            engine.Step(15);
            // The first dodge has been awarded. The second is still within its delay, and the
            // crashed one was dropped.
            Assert.Equal(1, dodges());

            // A hit after the award does not take the first dodge back. Twenty frames later the
            // second arrives, for a total of 2.
            player.HandleCollision(first);
            engine.Step(20);
            Assert.Equal(2, dodges());
        }

        [Fact]
        public void AZoneStepWithNoOtherOrdinaryZoneStaysInTheZone()
        {
            Boot(TestResources.ClosedPort());
            var session = StartRace();
            var zones = GameConfigHandler.Instance.Data.ZoneDatabase;
            var builder = session.WorldBuilderStrategy;

            // With desert marked special, a difficulty step from city finds no other ordinary zone
            // and stays in city.
            zones.Single(z => z.id == "desert").specialZone = true;
            builder.OnZoneChanged.Fire(null, WorldBuilderStrategy.ZoneNotifyTypes.Difficulty);
            engine.Step(1);
            Assert.Equal("city", session.ActiveZoneTemplate.id);

            // Once desert is ordinary again, the next step moves to it. One transition chunk then
            // appears, in desert and following a city chunk.
            zones.Single(z => z.id == "desert").specialZone = false;
            builder.OnZoneChanged.Fire(null, WorldBuilderStrategy.ZoneNotifyTypes.Difficulty);
            Assert.Equal("desert", session.ActiveZoneTemplate.id);
            StepUntil(() => session.RoadChunks.Any(c => c.IsTransition), 200);
            var boundary = session.RoadChunks.Single(c => c.IsTransition);
            Assert.Equal("desert", boundary.Zone.id);
            Assert.Contains(boundary.PreviousTemplate, zones.Single(z => z.id == "city").chunks);
        }

        [Fact]
        public void TheTransformationUnlockedAtLevelTwoIsPickedUpAndEndsAfterItsDuration()
        {
            Boot(TestResources.ClosedPort());
            // 100 xp brings level 2, whose level-up and transformation-unlock dialogs are cleared
            // before the race starts.
            App.Instance.Profile.Resources.Add(ResourceType.Xp, 100);
            engine.Step(2);
            Assert.IsType<LevelUpDialog>(Top).Close();
            engine.Step(30);
            Click(Assert.IsType<TransformUnlockedDialog>(Top), "Continue");
            engine.Step(30);
            var session = StartRace();

            // The pointer follows the transformation pickup across the road until it is collected.
            StepUntil(() =>
            {
                var pickup = session.Pickups.FirstOrDefault(p => p.Definition != null && p.Definition.id == "transformation");
                // Maps the pickup's track position to a screen x: position / TrackWidth + 0.5
                // gives a fraction of the width. For example, a position of 0 gives the middle of
                // the screen.
                if (pickup != null) engine.PressPointer(new Vector3((pickup.Runner.Position / TouchInputController.TrackWidth + 0.5f) * Screen.width, 900f, 0f));
                return session.TransformationVehicle != null;
            });
            Assert.Equal("titan", session.ActiveVehicle.Template.id);
            Assert.True(session.Player.Stats.HasTag(MissionTagType.InTransformation));
            engine.Step(1);
            Assert.Equal("Titan", Assert.Single(UnityEngine.Object.FindObjectsOfType<TransformationOverlay>()).TransformationName.text);

            // Allows 8 × 60 + 10 frames for the transformation to end.
            StepUntil(() => session.TransformationVehicle == null, 8 * 60 + 10);
            // When it ends, the player vehicle is active again and the race goes on with the
            // InTransformation tag off.
            Assert.Same(session.PlayerVehicle, session.ActiveVehicle);
            Assert.Contains(session.PlayerVehicle, session.Vehicles);
            Assert.Equal(GameSessionModel.GameState.Playing, session.State);
            Assert.False(session.Player.Stats.HasTag(MissionTagType.InTransformation));
        }

        [Fact]
        public void TheOnboardingAfterTheFirstRaceLeadsToTheGarageAndIsHadOnce()
        {
            Boot(TestResources.ClosedPort());
            // A high score of 1000, once marked dirty, starts the after-first-race onboarding.
            App.Instance.Profile.Stats.Add(StatType.HighScore, 1000);
            App.Instance.Profile.MarkDirty();
            engine.Step(3);
            var pointer = Assert.IsType<UI.Tutorial.TutorialPhaseDialog>(Top);
            Assert.Equal("Your first winnings", pointer.Title.text);
            // A plain tap does not move this step on; only the highlighted garage button does.
            engine.Tap();
            engine.Step(2);
            Assert.Same(pointer, Top);

            UnityEngine.Object.FindObjectsOfType<TutorialObject>().Single(o => o.TutorialObjectID == "GarageButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            engine.Step(30);
            var tap = Assert.IsType<UI.Tutorial.TutorialPhaseDialog>(Top);
            Assert.Equal("Upgrades", tap.Title.text);
            // The tutorial step sits on the MenuDialog, which is second from the top.
            Assert.IsType<MenuDialog>(App.Instance.RootUI.Dialogs.All.Reverse().ElementAt(1));
            engine.Tap();
            engine.Step(30);
            Assert.IsType<MenuDialog>(Top);
            var saved = ProtoItem.FromBytes<UserProfileTO>(File.ReadAllBytes(Path.Combine(data, PlayerProfileUtil.FileName)));
            // Finishing the step saves the tutorial as completed.
            Assert.Equal(new[] { "after-first-race" }, saved.CompletedTutorials);

            engine.Shutdown();
            // Booting again on the same saved file goes straight to the main menu.
            Boot(TestResources.ClosedPort());
            engine.Step(30);
            Assert.IsType<MainMenu>(Top);
        }

        [Fact]
        public void RivalsComeFromTheirFirstDistanceOnEveryInterval()
        {
            Boot(TestResources.ClosedPort());
            var session = StartRace();
            var rivalsAt = new System.Collections.Generic.List<float>();
            session.OnVehicleCreated.AddListener(v => { if (v.Template.id == "rival") rivalsAt.Add(session.DistanceTravelled); });
            StepUntil(() => rivalsAt.Count == 2);
            var balance = GameConfigHandler.Instance.BalanceConstants;
            // The first rival appears within 50 of the minimum spawn distance, and the second
            // within 50 of one interval after it.
            Assert.InRange(rivalsAt[0], balance.RivalSpawnMinDistance, balance.RivalSpawnMinDistance + 50);
            Assert.InRange(rivalsAt[1] - rivalsAt[0], balance.RivalSpawnInterval, balance.RivalSpawnInterval + 50);
        }

        [Fact]
        public void HeldCheatKeysSpawnTheirPickups()
        {
            // The debug settings file turns on cheat keys before the engine boots.
            Boot(TestResources.ClosedPort(), editResources: dir => File.WriteAllText(Path.Combine(dir, "DebugSettings.json"), "{ \"cheatKeys\": true }"));
            var session = StartRace();
            var spawned = new System.Collections.Generic.List<string>();
            session.PickupSpawnStrategy.OnPickupSpawned.AddListener((pickup, from) => spawned.Add(pickup.Definition.id));
            // Clears the list, presses the key for one frame and returns the pickups spawned in
            // that frame.
            Func<KeyCode, string[]> hold = key =>
            {
                spawned.Clear();
                engine.PressKey(key);
                engine.Step(1);
                return spawned.ToArray();
            };

            Assert.Equal(new[] { "Coinx10" }, hold(KeyCode.C));
            Assert.Equal(new[] { "Diamonds" }, hold(KeyCode.V));
            Assert.Equal(Enumerable.Repeat("PickupCurrency1", 10), hold(KeyCode.H));
            // U spawns one pickup taken from the Standard loot table.
            Assert.Contains(Assert.Single(hold(KeyCode.U)), GameConfigHandler.Instance.Data.GetLootTableDatabaseById("Standard").lootItems.Select(i => i.pickup.id));
            Assert.Equal(new[] { "shield" }, hold(KeyCode.J));
        }

        [Fact]
        public void BeatingTheLeagueBossPromotesThePlayerThroughTheServer()
        {
            // The server is created with 0 and the app boots against its Port.
            server = new GameServer.Server(0);
            Boot(server.Port);
            // Waits until the league room lists this player, then for the reward dialog, which is
            // closed before the race.
            StepUntil(() => App.Instance.Network.LeagueRoom.Entries != null && App.Instance.Network.LeagueRoom.Entries.Any(e => e.Clide == App.Instance.Profile.ServerClide));
            StepUntil(() => UnityEngine.Object.FindObjectOfType<UI.Common.CurrencyRewardDialog>() != null);
            UnityEngine.Object.FindObjectOfType<UI.Common.CurrencyRewardDialog>().Close();
            engine.Step(30);
            var session = StartRace();
            Assert.Equal(1, App.Instance.Profile.LeagueTier);

            // Boss distance is reached at once. Any boss that is not the promotion boss is killed
            // until the promotion boss arrives.
            session.DistanceTravelled += 60000f;
            StepUntil(() =>
            {
                if (session.BossVehicle != null && !session.IsLeaguePromotionBoss) session.BossVehicle.Health.Kill(new DamageSource(), true);
                return session.BossVehicle != null && session.IsLeaguePromotionBoss;
            });
            Assert.Equal("boss1", session.BossVehicle.Template.id);
            // By then 14 rivals have been beaten.
            Assert.Equal(14, session.RivalsBeaten.Count);
            engine.Step(1);
            var overlay = Assert.Single(UnityEngine.Object.FindObjectsOfType<LeagueBossOverlay>());
            Assert.Equal("The Warlord", overlay.BossName.text);
            session.BossVehicle.Health.Kill(new DamageSource(), true);

            // Killing the promotion boss raises the league tier to 2 through the server. The kill
            // is stored in the global stats once the game ends.
            StepUntil(() => App.Instance.Profile.LeagueTier == 2);
            Assert.True(session.LeagueBossKilledThisSession);
            StepUntil(() => !App.Instance.IsGameActive);
            Assert.Equal(1, App.Instance.Profile.Stats.Get(StatType.LeagueBossesKilled, StatScopeType.Global));
        }
    }
}
