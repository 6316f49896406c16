using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.logger;

// The engine, the logger and the console are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A log handler that keeps copies of the entries it is handed.</summary>
    public class LogCapture : ILogHandler
    {
        public readonly List<LogEntry> Entries = new List<LogEntry>();

        public void Init()
        {
        }

        public void Destroy()
        {
        }

        public void HandleLog(int entryIndex, LogEntry entry)
        {
            lock (Entries)
            {
                Entries.Add(entry.DeepCopy());
            }
        }
    }

    /// <summary>Collects what is written to the console while it is alive.</summary>
    public sealed class ConsoleCapture : IDisposable
    {
        private readonly TextWriter oldOut = Console.Out;
        private readonly TextWriter oldError = Console.Error;
        public readonly StringWriter Out = new StringWriter();
        public readonly StringWriter Error = new StringWriter();

        public ConsoleCapture()
        {
            Console.SetOut(Out);
            Console.SetError(Error);
        }

        public void Dispose()
        {
            Console.SetOut(oldOut);
            Console.SetError(oldError);
        }
    }

    public static class Repo
    {
        /// <summary>The game's Resources folder, found from the test's output folder.</summary>
        public static string Resources
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
                return Path.Combine(dir.FullName, "001_com", "Resources");
            }
        }
    }

    public static class TestResources
    {
        /// <summary>
        /// A copy of the game's resources whose login settings point at the port (and start in the mode),
        /// and whose log goes to logstash only when a port is given for it.
        /// </summary>
        public static string WithServerPort(int port, string startMode = "Online", int logstashPort = 0)
        {
            var dir = TempDir.Create();
            foreach (var file in Directory.GetFiles(Repo.Resources))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            var settings = File.ReadAllText(Path.Combine(dir, "LoginSettings.json")).Replace("7777", port.ToString()).Replace("\"Online\"", "\"" + startMode + "\"");
            File.WriteAllText(Path.Combine(dir, "LoginSettings.json"), settings);
            File.WriteAllText(Path.Combine(dir, "LogstashSettings.json"), logstashPort == 0 ? "{}" : "{ \"Host\": \"localhost\", \"Port\": " + logstashPort + " }");
            return dir;
        }

        /// <summary>A loopback port nothing listens on.</summary>
        public static int ClosedPort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    public static class TempDir
    {
        public static string Create()
        {
            var path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}

namespace Game.Tests
{
    public static class PlaySessions
    {
        /// <summary>Each test plays a fresh session: what the analytics' quit left in statics is reset, as Unity's fresh domain would.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        public static void ResetBetweenSessions()
        {
            UnityEngine.StandIn.Engine.Booting += () => typeof(AnalyticsLoggerManager)
                .GetField("_appQuit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        }
    }
}
