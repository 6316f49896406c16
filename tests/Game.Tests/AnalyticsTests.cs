/*
 * Boots App in an Engine over a fresh temporary data folder and a copy of the game's resources
 * whose login port has nothing listening. The tests then drive analytics and logging and check
 * what lands in files under the data folder or on a loopback socket. xUnit makes a new instance
 * per test, so each test gets its own folder and console capture, and Dispose shuts the engine
 * down and restores the console. Delivered is the shared read path: it flushes analytics, steps
 * the engine three times, then reads the Firehose delivery stream file, one event per line.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public class AnalyticsTests : IDisposable
    {
        private readonly string data = TempDir.Create();
        private readonly ConsoleCapture console = new ConsoleCapture();
        private Engine engine;

        public void Dispose()
        {
            if (engine != null) engine.Shutdown();
            console.Dispose();
        }

        private void Boot(int logstashPort = 0)
        {
            // A logstash port of 0 writes "{}" as the logstash settings; any other port points the
            // log at that port on localhost.
            engine = new Engine(data, TestResources.WithServerPort(TestResources.ClosedPort(), "Online", logstashPort));
            engine.Boot("App", typeof(App));
            engine.Step(2);
        }

        /// <summary>What reached the Firehose stand-in's delivery stream, after a flush.</summary>
        private string[] Delivered()
        {
            Analytics.Flush();
            engine.Step(3);
            var stream = Path.Combine(data, "Firehose", "game-events");
            // A missing stream file reads as no events, so a check finds nothing rather than
            // throwing.
            return File.Exists(stream) ? File.ReadAllLines(stream) : new string[0];
        }

        [Fact]
        public void AScreensViewReachesTheDeliveryStreamWithTheRootAndDeviceFields()
        {
            Boot();
            // Assert.IsType both requires the current dialog to be exactly a MainMenu and returns
            // it typed, so its shop handler can be called.
            Assert.IsType<MainMenu>(App.Instance.RootUI.Dialogs.CurrentDialog).OnShopButtonPressed();
            engine.Step(90);
            var view = JsonDocument.Parse(Delivered().Single(l => l.Contains("app_view"))).RootElement;
            Assert.Equal("shop/shop_button", view.GetProperty("app_view:name").GetString());
            Assert.Equal("LinuxEditor", view.GetProperty("device:os").GetString());
            Assert.True(view.GetProperty("root:event_dispatch_time").GetInt64() < 253402300799999);

            // A flush with nothing queued is done at once, so a later event waits for its batch.
            Analytics.Flush();
            PangolinAnalytics.TrackAppView("later");
            engine.Step(660);
            // Reads the stream file directly without flushing; the file must already exist, and
            // the earlier Delivered call left it there.
            Assert.DoesNotContain("later", File.ReadAllText(Path.Combine(data, "Firehose", "game-events")));
            Assert.Contains(Delivered(), l => l.Contains("\"later\""));
        }

        [Fact]
        public void EventsHeldAtAQuitAreSentAfterTheNextStart()
        {
            Boot();
            PangolinAnalytics.TrackAppView("held");
            engine.Shutdown();
            // Shutdown leaves the queued but unsent event in this file under the data folder.
            Assert.Contains("held", File.ReadAllText(Path.Combine(data, "EventPersistence", "persistance.json")));

            // The second boot reuses the same data folder; the first engine is already shut down,
            // and the field now holds the new one for Dispose.
            Boot();
            Assert.False(File.Exists(Path.Combine(data, "EventPersistence", "persistance.json")));
            Assert.Contains(Delivered(), l => l.Contains("\"held\"") && l.Contains("root:event_dispatch_time"));
        }

        [Fact]
        public void EventsOutsideASessionAreRefusedAndAFirstTimeEventIsSentOnce()
        {
            Boot();
            Analytics.EndSession();
            PangolinAnalytics.TrackAppView("outside");
            Analytics.StartSession();
            // With true as the second argument, two identical calls must yield a single delivered
            // line.
            Analytics.TrackEvent("first_shop", true);
            Analytics.TrackEvent("first_shop", true);
            engine.Step(5);
            var delivered = Delivered();
            Assert.DoesNotContain(delivered, l => l.Contains("outside"));
            Assert.Single(delivered, l => l.Contains("\"first_shop\""));
        }

        [Fact]
        public void TheGamesErrorsReachLogstashAsJson()
        {
            // Port 0 lets the system choose a free port; its number is then passed to Boot as the
            // logstash port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                Boot(((IPEndPoint)listener.LocalEndpoint).Port);
                Logger.ErrorCh("net", 42, "lost connection");
                listener.Server.ReceiveTimeout = 20000;
                using (var client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                {
                    client.ReceiveTimeout = 20000;
                    // ReadLine returns the first line the game sends; if the connection closes
                    // first it returns null and Parse throws, failing the test.
                    var json = JsonDocument.Parse(reader.ReadLine()).RootElement;
                    Assert.Equal("lost connection", json.GetProperty("@message").GetString());
                    Assert.Equal("net", json.GetProperty("@fields").GetProperty("channel").GetString());
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
