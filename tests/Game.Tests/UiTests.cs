using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Game.Tests
{
    public class UiTests : System.IDisposable
    {
        private readonly Engine engine;
        private readonly ConsoleCapture console = new ConsoleCapture();

        public UiTests()
        {
            engine = new Engine(TempDir.Create(), TestResources.WithServerPort(TestResources.ClosedPort()));
            engine.Boot("App", typeof(App));
            engine.Step(2);
        }

        public void Dispose()
        {
            engine.Shutdown();
            console.Dispose();
        }

        private static SABaseDialog Top
        {
            get { return App.Instance.RootUI.Dialogs.CurrentDialog; }
        }

        private static Button ButtonLabelled(SABaseDialog dialog, string label)
        {
            return dialog.GetComponentsInChildren<UITextSymbol>().First(t => t.Text == label).GetComponent<Button>();
        }

        [Fact]
        public void MainMenuBadgesCountWhatThePlayerCanAfford()
        {
            var menu = Assert.IsType<MainMenu>(Top);
            var profile = App.Instance.Profile;
            profile.Resources.Add(ResourceType.Xp, 250);
            profile.Resources.Add(ResourceType.SoftCurrency1, 120 - profile.Resources.Get(ResourceType.SoftCurrency1));
            engine.Step(1);
            Assert.Equal("1", menu.GarageRooster.Count.text);

            profile.Resources.Add(ResourceType.SoftCurrency1, 500);
            engine.Step(1);
            Assert.Equal("3", menu.GarageRooster.Count.text);
            Assert.True(menu.GarageRooster.Badge.activeSelf);
            Assert.False(menu.DronesRooster.Badge.activeSelf);
        }

        [Fact]
        public void EscapeOnTheMainMenuAsksBeforeQuitting()
        {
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
            int confirmed = 0;
            for (int pick = 0; pick < 2; pick++)
            {
                BasicDialog.Show(App.Instance.CoroutineRunner, "Sell it?", false,
                    new BasicDialog.Button { Text = "Sell", Action = () => confirmed++, IsClose = true },
                    new BasicDialog.Button { Text = "Keep", IsClose = true });
                var dialog = Top;
                ButtonLabelled(dialog, pick == 0 ? "Sell" : "Keep").OnPointerClick(null);
                engine.Step(1);
                Assert.True(dialog == null);
                Assert.IsType<MainMenu>(Top);
            }
            Assert.Equal(1, confirmed);
        }
    }
}
