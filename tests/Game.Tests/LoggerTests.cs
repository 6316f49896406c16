/*
 * Checks the logger from the outside. Each test creates a fresh Engine over an empty temporary
 * folder and installs its own handlers into the process-wide Logger, so no test depends on
 * another's handlers. The tests then log through Logger or UnityEngine.Debug and read the result
 * back in one of four ways: from captured console text, from LogCapture entries, from LogCollator
 * reports, or as JSON lines arriving on a loopback socket. Together they cover line format and
 * repeat counting, error codes, the bridge between Unity and the logger in both directions, report
 * sections and trimming, and logstash shipping.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using com.torvinex.logger.unity;
using UnityEngine;
using UnityEngine.StandIn;

namespace Game.Tests
{
    // Inside the namespace, so these win over the older global classes of the same names.
    using com.torvinex.logger;
    using com.torvinex.logger.logstash;

    public class LoggerTests
    {
        public LoggerTests()
        {
            // The engine is not kept; a new one per test gives a clean data folder, and it carries
            // no resources folder because nothing here loads game data.
            new Engine(TempDir.Create());
        }

        [Fact]
        public void ConsoleHandlerWritesLevelChannelAndRepeatCount()
        {
            Logger.Install(new com.torvinex.logger.ConsoleLogger());
            string output, errors;
            using (var console = new ConsoleCapture())
            {
                // The arguments are joined with single spaces into "connected to server 3", and
                // the channel is printed upper-cased as NET; an info line goes to standard output.
                Logger.InfoCh("net", "connected to", "server", 3);
                // A null argument is printed as NULL, and warnings go to standard error, which is
                // why they are read from console.Error.
                Logger.WarnCh("net", "slow reply", null);
                // The identical repeat is printed again with a "2x" column, but it is counted on
                // the existing entry rather than stored as a new one: info is index 0, the first
                // warning is index 1, and the latest index stays 1 after three calls.
                Logger.WarnCh("net", "slow reply", null);
                output = console.Out.ToString();
                errors = console.Error.ToString();
            }
            // The pattern requires exactly one line: a timestamp of the form hh:mm:ss.mmm, then
            // the level letter, a tab, the channel, a tab and the message.
            Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\d I\tNET\tconnected to server 3\r?\n$", output);
            var lines = errors.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" W\tNET\tslow reply NULL", lines[0].TrimEnd());
            Assert.EndsWith(" W\tNET\t2x\tslow reply NULL", lines[1].TrimEnd());
            Assert.Equal(1, Logger.Ring.GetLatestIndex());
        }

        [Fact]
        public void ErrorsKeepTheirCodeOrGetOneFromTheirCallSite()
        {
            var capture = new LogCapture();
            Logger.Install(capture);
            var failure = new InvalidOperationException("bad state");

            // An explicit code such as 42 is kept as given, along with the exception object itself
            // and a captured stack trace.
            Logger.ErrorCh("save", 42, "could not save", failure);
            // Code 0 means no code was given, so one is made from the call site: both passes of
            // the loop share one line and so share one code, and the second arrives as a repeat
            // with repetitions 2. The call after the loop sits on another line, so it gets a
            // different code; all such codes fall between 900000000 and 999999999.
            for (int i = 0; i < 2; i++)
            {
                Logger.Error(0, "no code given");
            }
            Logger.Error(0, "no code given");

            Assert.Equal(42, capture.Entries[0].errorCode);
            Assert.Same(failure, capture.Entries[0].exception);
            Assert.NotNull(capture.Entries[0].stackTrace);
            int fromLoop = capture.Entries[1].errorCode;
            Assert.InRange(fromLoop, 900000000, 999999999);
            Assert.Equal(fromLoop, capture.Entries[2].errorCode);
            Assert.Equal(2u, capture.Entries[2].repetitions);
            Assert.NotEqual(fromLoop, capture.Entries[3].errorCode);
        }

        [Fact]
        public void UnityLogsAreCapturedWithAnErrorCodeFromTheirStack()
        {
            var capture = new LogCapture();
            Logger.Install(capture);
            // From here UnityEngine.Debug calls are turned into logger entries, and each error is
            // given a code from its stack, following the same rule as the test above: same line,
            // same code.
            UnityLogHandler.Install();
            using (new ConsoleCapture())
            {
                for (int i = 0; i < 2; i++)
                {
                    // The stored message is not the bare text: the assertion expects it to be
                    // followed by a newline and more text.
                    UnityEngine.Debug.LogError("texture missing");
                }
                UnityEngine.Debug.LogError("texture missing");
                UnityEngine.Debug.LogWarning("slow frame");
                UnityEngine.Debug.Log("loaded");
            }

            // The three errors come first, so the warning lands at index 3 and the info at index
            // 4, showing that Unity's levels map to Warn and Info.
            var errors = capture.Entries.Where(e => e.level == com.torvinex.logger.LogLevel.Error).ToList();
            Assert.Equal(3, errors.Count);
            Assert.StartsWith("texture missing\n", errors[0].message.ToString());
            Assert.InRange(errors[0].errorCode, 900000000, 999999999);
            Assert.Equal(errors[0].errorCode, errors[1].errorCode);
            Assert.NotEqual(errors[0].errorCode, errors[2].errorCode);
            Assert.Equal("slow frame", capture.Entries[3].message.ToString());
            Assert.Equal(com.torvinex.logger.LogLevel.Warn, capture.Entries[3].level);
            Assert.Equal(com.torvinex.logger.LogLevel.Info, capture.Entries[4].level);
        }

        [Fact]
        public void EchoToUnityDoesNotComeBackIntoTheLogger()
        {
            var capture = new LogCapture();
            // Two handlers are installed: the capture, and an echo of each entry to Unity's log.
            // One entry in total shows the echo does not re-enter the logger, while
            // UnityLogsToLogger still being true shows the echo was stopped without switching that
            // route off.
            Logger.Install(capture, new LoggerToUnity());
            UnityLogHandler.Install();
            string echoed;
            using (var console = new ConsoleCapture())
            {
                Logger.InfoCh("ui", "menu open");
                echoed = console.Out.ToString();
            }
            Assert.Single(capture.Entries);
            Assert.EndsWith("I\tUI\tmenu open", echoed.TrimEnd());
            Assert.True(UnityLogHandler.UnityLogsToLogger);
        }

        [Fact]
        public void CollatorReportsSectionsAndCountedHistory()
        {
            Logger.Install(new LogCapture());
            Logger.InfoCh("ui", "first");
            Logger.WarnCh("net", "retrying");
            Logger.ErrorCh("net", 7, "gave up");
            Logger.InfoCh("ui", "second");
            Logger.InfoCh("ui", "third");

            // The report is split on its three headings, giving four parts. Worked through: the
            // head ends with the latest message, "third". ERRORS holds only "gave up". WARNINGS
            // holds only "retrying". The NET timeline keeps the net channel's entries ("retrying",
            // and here possibly "gave up") but not the ui "first".
            var report = LogCollator.Collate("Crash report", "NET");
            var sections = report.Split(new[] { "ERRORS:", "WARNINGS:", "NET TIMELINE:" }, StringSplitOptions.None);
            Assert.Equal(4, sections.Length);
            Assert.StartsWith("Crash report", sections[0]);
            Assert.Contains("third", sections[0]);
            Assert.Contains("gave up", sections[1]);
            Assert.DoesNotContain("retrying", sections[1]);
            Assert.Contains("retrying", sections[2]);
            Assert.DoesNotContain("gave up", sections[2]);
            Assert.Contains("retrying", sections[3]);
            Assert.DoesNotContain("first", sections[3]);

            var counted = new StringBuilder();
            // With one info line and no warnings allowed, the counted history keeps the error
            // "gave up", replaces the dropped "retrying", "first" and "second" with a single gap
            // line, and ends with the latest info, "third": three lines in all.
            LogCollator.CollateCountedMessages(counted, new LogCollator.CollaterConfig { MaxInfo = 1, MaxWarning = 0 });
            var lines = counted.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd()).ToArray();
            Assert.Equal(3, lines.Length);
            Assert.EndsWith("gave up", lines[0]);
            Assert.Equal(LogCollator.DefaultGapString, lines[1]);
            Assert.EndsWith("third", lines[2]);
        }

        [Fact]
        public void LogstashShipsErrorsAsJsonLinesWithTheirHistory()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // Fields are serialized with System.Text.Json, and both waits are zero, so the
                // sender neither lingers before closing nor delays reconnecting.
                var settings = new LogstashLoggerSettings(TempDir.Create())
                {
                    Host = "localhost",
                    Port = ((IPEndPoint)listener.LocalEndpoint).Port,
                    JsonSerializer = fields => JsonSerializer.Serialize(fields),
                    LogSendWaitBeforeClosing = TimeSpan.Zero,
                    InitialReconnectDelay = TimeSpan.Zero
                };
                using (var console = new ConsoleCapture())
                {
                    Logger.Install(new LogstashLogger(settings));
                    Logger.InfoCh("ui", "opened shop");
                    // Only the error arrives as the first line; the info logged just before it
                    // travels inside previousLogMessages, and the code 42 is sent as a string.
                    Logger.ErrorCh("net", 42, "lost connection");

                    listener.Server.ReceiveTimeout = 20000;
                    using (var client = listener.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream()))
                    {
                        // Bounds each blocking read by ReadLine to 20 seconds, so a line that
                        // never arrives fails the test instead of hanging it.
                        client.ReceiveTimeout = 20000;
                        var json = JsonDocument.Parse(reader.ReadLine()).RootElement;
                        Assert.Equal("lost connection", json.GetProperty("@message").GetString());
                        var fields = json.GetProperty("@fields");
                        Assert.Equal("net", fields.GetProperty("channel").GetString());
                        Assert.Equal("Error", fields.GetProperty("level").GetString());
                        Assert.Equal("42", fields.GetProperty("errorCode").GetString());
                        Assert.Contains("opened shop", fields.GetProperty("previousLogMessages").GetString());
                    }

                    // The sender's thread writes to the console until it sleeps again; later tests read the console.
                    Assert.True(System.Threading.SpinWait.SpinUntil(() =>
                    {
                        var text = console.Out.ToString();
                        // LastIndexOf finds the newest "deleted log", and the search for the sleep
                        // message starts there, so a sleep message printed earlier does not count;
                        // the wait gives up after 20000 ms.
                        int sent = text.LastIndexOf("deleted log", StringComparison.Ordinal);
                        return sent >= 0 && text.IndexOf("Sleeping until something happens", sent, StringComparison.Ordinal) >= 0;
                    }, 20000));
                }
            }
            finally
            {
                // Stopping in finally releases the port even when an assertion above has thrown.
                listener.Stop();
            }
        }
    }
}
