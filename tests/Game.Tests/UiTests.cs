using System;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.unityui;
using raksha;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// Every instance boots its own engine and app in the constructor; `Dispose` shuts the engine
    /// down and then releases the console capture.
    /// </summary>
    public class UiTests : System.IDisposable
    {
        private readonly Engine engine;
        /// <summary>
        /// Collects console output so tests can assert on log lines such as "Shop opened from
        /// car2".
        /// </summary>
        private readonly ConsoleCapture console = new ConsoleCapture();

        public UiTests()
        {
            // The engine runs in a fresh temporary directory, with the server port set to the
            // value `ClosedPort` returns.
            engine = new Engine(TempDir.Create(), TestResources.WithServerPort(TestResources.ClosedPort()));
            engine.Boot("App", typeof(App));
            // Two steps after boot leave the main menu as the current dialog, which several tests
            // assert before doing anything else.
            engine.Step(2);
        }

        public void Dispose()
        {
            engine.Shutdown();
            console.Dispose();
        }

        private static SABaseDialog Top
        {
            // The dialog currently on top; tests read it after stepping to see which screen the
            // last action led to.
            get { return App.Instance.RootUI.Dialogs.CurrentDialog; }
        }

        private static Button ButtonLabelled(SABaseDialog dialog, string label)
        {
            // Matches the first text symbol whose text equals the label exactly and returns the
            // `Button` on the same object; `First` throws if no text matches.
            return dialog.GetComponentsInChildren<UITextSymbol>().First(t => t.Text == label).GetComponent<Button>();
        }

        [Fact]
        public void MainMenuBadgesCountWhatThePlayerCanAfford()
        {
            var menu = Assert.IsType<MainMenu>(Top);
            var profile = App.Instance.Profile;
            profile.Resources.Add(ResourceType.Xp, 250);
            // Adds the difference to 120, so the balance is exactly 120 whatever the starting
            // amount was.
            profile.Resources.Add(ResourceType.SoftCurrency1, 120 - profile.Resources.Get(ResourceType.SoftCurrency1));
            engine.Step(1);
            Assert.Equal("1", menu.GarageRooster.Count.text);

            // 120 + 500 = 620 raises the garage badge count from 1 to 3, while the drones badge
            // stays hidden.
            profile.Resources.Add(ResourceType.SoftCurrency1, 500);
            engine.Step(1);
            Assert.Equal("3", menu.GarageRooster.Count.text);
            Assert.True(menu.GarageRooster.Badge.activeSelf);
            Assert.False(menu.DronesRooster.Badge.activeSelf);
        }

        [Fact]
        public void EscapeOnTheMainMenuAsksBeforeQuitting()
        {
            // Escape on the main menu opens a confirmation prompt instead of quitting at once;
            // only the "Yes, exit" button sets `QuitRequested`.
            engine.PressKey(KeyCode.Escape);
            engine.Step(2);
            var prompt = Assert.IsType<BasicDialog>(Top);
            Assert.Contains(prompt.GetComponentsInChildren<Text>(), t => t.text == "Do you really want to exit the app?");

            ButtonLabelled(prompt, "Yes, exit").OnPointerClick(null);
            engine.Step(1);
            Assert.True(engine.QuitRequested);
        }

        [Fact]
        public void BasicDialogClosesOnEitherButtonRunningItsAction()
        {
            // The loop runs twice, clicking "Sell" on the first pass and "Keep" on the second;
            // both buttons close the dialog, but only "Sell" has an action, so `confirmed` ends at
            // 1.
            int confirmed = 0;
            for (int pick = 0; pick < 2; pick++)
            {
                BasicDialog.Show(App.Instance.CoroutineRunner, "Sell it?", false,
                    new BasicDialog.Button { Text = "Sell", Action = () => confirmed++, IsClose = true },
                    new BasicDialog.Button { Text = "Keep", IsClose = true });
                var dialog = Top;
                ButtonLabelled(dialog, pick == 0 ? "Sell" : "Keep").OnPointerClick(null);
                engine.Step(1);
                // A plain reference comparison would fail here; this passes through Unity's
                // overloaded `==`, which reports a destroyed object as null.
                Assert.True(dialog == null);
                Assert.IsType<MainMenu>(Top);
            }
            Assert.Equal(1, confirmed);
        }

        private static PlayerProfile Profile
        {
            get { return App.Instance.Profile; }
        }

        /// <summary>Opens a menu from the main menu and waits for its upgrade rows.</summary>
        private MenuDialog Open(Action<MainMenu> press)
        {
            // Presses a button on the main menu and steps three frames, by which time the opened
            // `MenuDialog` must be on top.
            press(Assert.IsType<MainMenu>(Top));
            engine.Step(3);
            return Assert.IsType<MenuDialog>(Top);
        }

        private static UpgradeItem Row(MenuDialog menu, string name)
        {
            // `Single` throws if no row, or more than one row, has this name.
            return menu.GetComponentsInChildren<UpgradeItem>().Single(r => r.Name.text == name);
        }

        [Fact]
        public void TheGarageBuysAnAffordableVehicleAndSendsThePlayerToTheShopOtherwise()
        {
            // Reward notifications are turned off before the garage is opened.
            App.Instance.RewardHandler.SetSuppressNotifications(true);
            Profile.Resources.Add(ResourceType.Xp, 250);
            var garage = Open(m => m.OnGarageButtonPressed());
            var selector = garage.GetComponent<VehicleSelector>();
            Assert.Equal("Street Racer", selector.VehicleName.text);
            // Moves the selector from "Street Racer" to "Interceptor", the vehicle with id car2
            // according to the shop log line checked below.
            selector.NextVehicle();
            engine.Step(1);
            Assert.Equal("Interceptor", selector.VehicleName.text);

            // With too little currency, "Buy" opens a prompt; its "Go to shop" button opens the
            // shop and logs car2 as the source.
            ButtonLabelled(garage, "Buy").OnPointerClick(null);
            engine.Step(2);
            var prompt = Assert.IsType<BasicDialog>(Top);
            Assert.Contains(prompt.GetComponentsInChildren<Text>(), t => t.text == "You can't afford this item.");
            ButtonLabelled(prompt, "Go to shop").OnPointerClick(null);
            engine.Step(2);
            Assert.Contains("Shop opened from car2", console.Out.ToString());
            // After the shop is closed and 30 steps pass, the same garage instance is on top
            // again.
            Assert.IsType<ShopDialog>(Top).Close();
            engine.Step(30);
            Assert.Same(garage, Top);

            var car2 = GameConfigHandler.Instance.GetVehicleById("car2");
            // Buying after adding 200 leaves a balance of 0, so the price used up the whole
            // balance.
            Profile.Resources.Add(ResourceType.SoftCurrency1, 200);
            ButtonLabelled(garage, "Buy").OnPointerClick(null);
            engine.Step(3);
            Assert.Equal(0, Profile.Resources.Get(ResourceType.SoftCurrency1));
            Assert.Equal("car2", Profile.Garage.CurrentVehicle.Template);
            // After the purchase, the purchase panel is hidden and the vehicle's only upgrade row
            // is "Armour".
            Assert.False(garage.GetComponentInChildren<PurchasePanel>(true).gameObject.activeSelf);
            Assert.Equal(new[] { "Armour" }, garage.GetComponentsInChildren<UpgradeItem>().Select(r => r.Name.text));
            // Reads the profile file back from disk to check that the purchase was saved, not just
            // held in memory.
            var saved = ProtoItem.FromBytes<UserProfileTO>(File.ReadAllBytes(PlayerProfileUtil.FilePath));
            Assert.Equal("car2", saved.CurrentVehicle);
            Assert.Contains(saved.Vehicles, v => v.Template == "car2");

            engine.PressKey(KeyCode.Escape);
            engine.Step(30);
            Assert.IsType<MainMenu>(Top);
        }

        [Fact]
        public void AVehicleUpgradeUnlocksRaisesAndIsRefusedPastItsMaxLevel()
        {
            // The main gun's unlock costs 150 and its next level 300, so 450 pays for both and
            // leaves 0; before that, the garage badge shows 2.
            Profile.Resources.Add(ResourceType.SoftCurrency1, 450);
            engine.Step(1);
            var menu = Assert.IsType<MainMenu>(Top);
            Assert.Equal("2", menu.GarageRooster.Count.text);
            var garage = Open(m => m.OnGarageButtonPressed());
            var gun = Row(garage, "Main gun");
            Assert.Equal(UpgradeItem.ButtonTypes.Unlock, gun.ButtonType);
            Assert.Equal("150 SoftCurrency1", gun.Cost.Amount.text);

            gun.Button.OnClick.Invoke();
            engine.Step(1);
            Assert.Equal("Level 1/2", gun.Level.text);
            Assert.Equal("300 SoftCurrency1", gun.Cost.Amount.text);
            gun.Button.OnClick.Invoke();
            engine.Step(1);
            Assert.Equal("Level 2/2", gun.Level.text);
            // At max level the button type becomes `MaxLevel` and the button is no longer
            // interactable.
            Assert.Equal(UpgradeItem.ButtonTypes.MaxLevel, gun.ButtonType);
            Assert.False(gun.Button.Interactable);

            // Calling the handler directly goes past the disabled button; it only logs the refusal
            // and changes neither the level nor the balance.
            gun.OnUpgradeButtonPressed();
            Assert.Contains("MainWeapon1 of car1 MaxLevel", console.Out.ToString());
            // The stored upgrade level reads 1 while the label shows "Level 2/2".
            Assert.Equal(1, Profile.Garage.GetUpgradeLevel(Profile.Garage.CurrentVehicle, UpgradeType.MainWeapon1));
            Assert.Equal(0, Profile.Resources.Get(ResourceType.SoftCurrency1));
            Assert.False(menu.GarageRooster.Badge.activeSelf);

            // The help text shows up in the upgrade panel after 60 steps.
            gun.OnHelpButtonPressed();
            engine.Step(60);
            Assert.Equal("A stronger main gun.", garage.GetComponentInChildren<UpgradePanel>().HelpLabel.text);
        }

        [Fact]
        public void TheDroneMenuSendsPurchasesToTheShopAndUpgradesAnOwnedDrone()
        {
            App.Instance.RewardHandler.SetSuppressNotifications(true);
            var menu = Open(m => m.OnDronesButtonPressed());
            // The drone isn't owned yet, so its rows show `Locked`, and the "Shop" button logs the
            // garage purchase panel as the source.
            var row = Row(menu, "Main gun");
            Assert.Equal(UpgradeItem.ButtonTypes.Locked, row.ButtonType);
            ButtonLabelled(menu, "Shop").OnPointerClick(null);
            Assert.Contains("Shop opened from garage_purchase_panel", console.Out.ToString());

            var drone = GameConfigHandler.Instance.GetDroneById("drone1");
            Profile.Resources.Add(ResourceType.PremiumCurrency, 40);
            // Unlocks the drone directly through the garage with 40 premium currency; after 40
            // steps the row refreshes from `Locked` to `Unlock`.
            Assert.Equal(PlayerGarage.UnlockDroneResult.Success, Profile.Garage.UnlockDrone(drone, OpTypes.Real));
            engine.Step(40);
            Assert.Equal(UpgradeItem.ButtonTypes.Unlock, row.ButtonType);

            // Two presses take the drone to star level 1 and max level, leaving premium currency
            // at 0.
            row.OnUpgradeButtonPressed();
            row.OnUpgradeButtonPressed();
            engine.Step(40);
            Assert.Equal(1, Profile.Garage.GetStarLevel(drone));
            Assert.Equal(UpgradeItem.ButtonTypes.MaxLevel, row.ButtonType);
            Assert.Equal(0, Profile.Resources.Get(ResourceType.PremiumCurrency));
        }

        [Fact]
        public void ThePickupMenuUpgradesThePlayersPickupsAndCloses()
        {
            Profile.Resources.Add(ResourceType.SoftCurrency1, 250);
            var menu = Open(m => m.OnPickupsButtonPressed());
            var shield = Row(menu, "Shield pickups");
            // Buttons are found by their label, and the labels change after the first click, so
            // "Unlock" is followed by "Upgrade".
            ButtonLabelled(menu, "Unlock").OnPointerClick(null);
            engine.Step(1);
            ButtonLabelled(menu, "Upgrade").OnPointerClick(null);
            engine.Step(1);
            Assert.Equal(1, Profile.GetUpgradeLevel(UpgradeType.Buff));
            Assert.Equal(UpgradeItem.ButtonTypes.MaxLevel, shield.ButtonType);
            // `Dialogs.All.First()` is the main menu underneath the pickup menu; its pickups badge
            // must be off once nothing is left to afford.
            Assert.False(Assert.IsType<MainMenu>(App.Instance.RootUI.Dialogs.All.First()).PickupsRooster.Badge.activeSelf);

            ButtonLabelled(menu, "Close").OnPointerClick(null);
            engine.Step(30);
            Assert.IsType<MainMenu>(Top);
        }

        [Fact]
        public void ATooShortNameIsRefusedWithItsMessage()
        {
            // The name-change dialog is opened from the profile widget on the main menu.
            Assert.IsType<MainMenu>(Top).GetComponentInChildren<ProfileWidget>().ChangeName();
            engine.Step(2);
            var dialog = Assert.IsType<NameChangeDialog>(Top);
            // "Al" is rejected with a message and the dialog's only button is disabled; "Al 2"
            // enables it again.
            dialog.GetComponentInChildren<InputField>().text = "Al";
            engine.Step(1);
            Assert.Contains(dialog.GetComponentsInChildren<Text>(), t => t.text == "Name too short");
            Assert.False(dialog.GetComponentsInChildren<ButtonSymbol>().Single().Interactable);

            dialog.GetComponentInChildren<InputField>().text = "Al 2";
            engine.Step(1);
            Assert.True(dialog.GetComponentsInChildren<ButtonSymbol>().Single().Interactable);
        }

        [Fact]
        public void ALanguageBubbleRetranslatesTheTextsAndIsKept()
        {
            Assert.IsType<MainMenu>(Top).OnOptionsButtonPressed();
            engine.Step(2);
            var options = Top;
            var title = options.transform.Find("Title").GetComponent<Text>();
            Assert.Equal("Options", title.text);
            // The language change retranslates open texts right away, with no step in between, and
            // saves "de" under the device-settings language key.
            options.transform.Find("German").GetComponent<UISetLanguage>().SetLanguage();
            Assert.Equal("Optionen", title.text);
            Assert.Equal("de", PlayerPrefs.GetString("DeviceSettings.Language", string.Empty));
        }

        [Fact]
        public void TheLeagueViewMarksThePlayersTierAndItsInfo()
        {
            Assert.IsType<MainMenu>(Top).OnLeagueRoomInfoButtonPressed();
            engine.Step(2);
            var tiers = Assert.IsType<LeagueViewDialog>(Top).GetComponentsInChildren<LeagueElement>();
            // Tiers are listed Silver first, then Bronze; only the Bronze element has its "Active"
            // marker shown.
            Assert.Equal(new[] { "Silver League", "Bronze League" }, tiers.Select(t => t.GetComponentsInChildren<Text>().Single(x => x.name == "LeagueText").text));
            Assert.Equal(new[] { false, true }, tiers.Select(t => t.transform.Find("Active").gameObject.activeSelf));

            // Only the active tier's info button works: Bronze opens its reward info, while
            // Silver's button is not interactable.
            tiers[1].GetComponentsInChildren<Button>().Single(b => b.name == "InfoButton").OnPointerClick(null);
            var info = Top.GetComponentInChildren<LeagueViewInfo>();
            Assert.Contains(info.GetComponentsInChildren<Text>(), t => t.text == "Rewards for defeating The Warlord");
            Assert.False(tiers[0].GetComponentsInChildren<Button>().Single(b => b.name == "InfoButton").interactable);
        }

        [Fact]
        public void ALevelUpShowsItsRewardThenTheNextPopUp()
        {
            // 100 XP brings a level-up that grants 100 SoftCurrency1, and the fired event queues
            // the car2 unlock behind it.
            Profile.Resources.Add(ResourceType.Xp, 100);
            Profile.EventBus.Fire(new com.torvinex.pangolin.events.VehicleAvailableEvent { VehicleTemplate = GameConfigHandler.Instance.GetVehicleById("car2") });
            engine.Step(2);
            var levelUp = Assert.IsType<LevelUpDialog>(Top);
            Assert.Equal(100, Profile.Resources.Get(ResourceType.SoftCurrency1));
            Assert.Contains(levelUp.GetComponentsInChildren<Text>(), t => t.text == "100 SoftCurrency1");

            // The first "Continue" doesn't close the dialog; after 10 steps `CanClose` is true and
            // a second click closes it.
            ButtonLabelled(levelUp, "Continue").OnPointerClick(null);
            engine.Step(10);
            Assert.True(levelUp.CanClose);
            ButtonLabelled(levelUp, "Continue").OnPointerClick(null);
            engine.Step(30);
            // The queued pop-ups follow one another: the vehicle unlock (closed with Escape), then
            // the transformation unlock, then back to the main menu.
            var alert = Assert.IsType<VehicleUnlockedDialog>(Top);
            Assert.Equal("Interceptor", alert.VehicleName.text);
            engine.PressKey(KeyCode.Escape);
            engine.Step(30);
            Assert.Equal("Titan", Assert.IsType<TransformUnlockedDialog>(Top).TransformationTitle.text);
            ButtonLabelled(Top, "Continue").OnPointerClick(null);
            engine.Step(30);
            Assert.IsType<MainMenu>(Top);
        }

        [Fact]
        public void ASuppressedEventShowsNothing()
        {
            // A suppressant that always returns true stops both the promotion and the level-up
            // from showing, and nothing is left queued.
            App.Instance.RewardHandler.NotificationSuppressants.Add(() => true);
            Profile.LeaguePromotion(2);
            Profile.Resources.Add(ResourceType.Xp, 100);
            engine.Step(5);
            Assert.IsType<MainMenu>(Top);
            Assert.False(App.Instance.SequenceRunner.HasAnythingToDo());
        }

        [Fact]
        public void AChestAwardShowsAndGrantsItsRewards()
        {
            var chest = GameConfigHandler.Instance.Data.GetChestDatabaseById("daily-chest");
            // `UserInitiated` is false here; the reward dialog is looked up under the transition
            // layer rather than through `Top`.
            Profile.EventBus.Fire(new com.torvinex.pangolin.events.ChestAwardingEvent { ChestTemplate = chest, Rewards = chest.GetRewards(), UserInitiated = false });
            engine.Step(2);
            var dialog = App.Instance.RootUI.TransitionLayer.GetComponentInChildren<UI.Common.CurrencyRewardDialog>();
            Assert.Equal("Daily Chest", dialog.ChestName.text);
            // The chest's rewards are already granted while its dialog is still showing: 250 soft,
            // 5 premium and three races of the XP buff.
            Assert.Equal(250, Profile.Resources.Get(ResourceType.SoftCurrency1));
            Assert.Equal(5, Profile.Resources.Get(ResourceType.PremiumCurrency));
            Assert.Equal(3, Profile.Buffs.GetRemainingRaceAmount(GameConfigHandler.Instance.Data.GlobalConfig.RaceLimitedXpBuffTag));

            ButtonLabelled(dialog, "Continue").OnPointerClick(null);
            engine.Step(30);
            Assert.True(dialog == null);
            Assert.False(App.Instance.SequenceRunner.HasAnythingToDo());
        }

        [Fact]
        public void APromotionGrantsItsRewardsThenShowsTheLeagues()
        {
            // Promoting to league 2 shows the reclaim dialog; its 500 soft currency arrives within
            // 60 steps, and the league view follows after 200 more.
            Profile.LeaguePromotion(2);
            engine.Step(2);
            var promotion = Assert.IsType<LeaguePromotionDialog>(Top);
            Assert.Equal("BRONZE LEAGUE RECLAIMED!", promotion.LeagueInfoLabel.text);
            engine.Step(60);
            Assert.Equal(500, Profile.Resources.Get(ResourceType.SoftCurrency1));
            engine.Step(200);
            Assert.IsType<LeagueViewDialog>(Top);
        }
    }
}
