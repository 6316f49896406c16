/*
 * Boots App twice in one Engine and, from the captured console text, checks the expected outcome:
 * the first root's App is App.Instance, the second boot yields null, and Shutdown clears the
 * instance. It also checks that the startup, config, language, engine warning and quit lines were
 * written.
 */
using UnityEngine;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public class AppTests
    {
        [Fact]
        public void BootStartsTheLoggerAndCapturesEngineLogs()
        {
            var data = TempDir.Create();
            var engine = new Engine(data, TestResources.WithServerPort(TestResources.ClosedPort()));
            string output;
            using (var console = new ConsoleCapture())
            {
                var root = engine.Boot("App", typeof(App));
                engine.Step(5);
                Debug.LogWarning("engine says hello");
                var second = engine.Boot("App", typeof(App));
                engine.Step(1);

                Assert.Same(root.GetComponent<App>(), App.Instance);
                Assert.True(second == null);
                engine.Shutdown();
                output = console.Out.ToString() + console.Error.ToString();
            }
            Assert.Null(App.Instance);
            Assert.Contains("I\tAPP\tStarting on LinuxEditor with data in " + data, output);
            // These counts come from the bundled resources that WithServerPort copies.
            Assert.Contains("I\tAPP\tConfig loaded: 2 player vehicles, 2 zones, 2 league rooms, 5 player levels", output);
            Assert.Contains("I\tAPP\tLanguage loaded: en of 2 languages, 50 translations", output);
            // A warning from UnityEngine.Debug shows as W with an empty channel column.
            Assert.Contains(" W\t\tengine says hello", output);
            Assert.Contains("I\tAPP\tQuitting", output);
        }
    }
}
