using System;
using System.Text;

namespace TorviNex.Logger
{
    using com.torvinex.logger;

    /// <summary>
    /// The static logging entry point. Every call writes its objects, space-separated, into a message of
    /// the <see cref="Ring"/>, which keeps the history and hands each entry to its handlers.
    /// </summary>
    public static class Logger
    {
        private static readonly object ringLock = new object();
        private static LogRing ring;

        /// <summary>
        /// The ring all logging goes into; until <see cref="Install"/> is called it writes to the console.
        /// </summary>
        public static LogRing Ring
        {
            get
            {
                lock (ringLock)
                {
                    if (ring == null) ring = new LogRing(new ILogHandler[] { new ConsoleLogger() });
                    return ring;
                }
            }
        }

        /// <summary>
        /// Starts a new ring with the given handlers; the previous ring's handlers are destroyed.
        /// </summary>
        public static void Install(params ILogHandler[] handlers)
        {
            LogRing old;
            lock (ringLock)
            {
                old = ring;
                ring = new LogRing(handlers);
            }
            if (old != null) old.Dispose();
        }

        /// <summary>
        /// An empty message to write into and pass to one of the CharArray overloads.
        /// </summary>
        public static CharArray Start()
        {
            return Ring.Start();
        }

        public static string GetStringOf(object[] objects)
        {
            if (objects == null) return "NULL";
            var sb = new StringBuilder();
            for (int i = 0; i < objects.Length; i++)
            {
                if (i > 0) sb.Append(' ');
                sb.Append(objects[i] == null ? "NULL" : objects[i].ToString());
            }
            return sb.ToString();
        }

        public static void Debug(params object[] objects)
        {
            Write(LogLevel.Debug, null, 0, objects);
        }

        public static void Info(params object[] objects)
        {
            Write(LogLevel.Info, null, 0, objects);
        }

        public static void Log(params object[] objects)
        {
            Write(LogLevel.Log, null, 0, objects);
        }

        public static void Warn(params object[] objects)
        {
            Write(LogLevel.Warn, null, 0, objects);
        }

        public static void Error(int errorCode, params object[] objects)
        {
            Write(LogLevel.Error, null, errorCode, objects);
        }

        public static void DebugCh(string channel, params object[] objects)
        {
            Write(LogLevel.Debug, channel, 0, objects);
        }

        public static void InfoCh(string channel, params object[] objects)
        {
            Write(LogLevel.Info, channel, 0, objects);
        }

        public static void LogCh(string channel, params object[] objects)
        {
            Write(LogLevel.Log, channel, 0, objects);
        }

        public static void WarnCh(string channel, params object[] objects)
        {
            Write(LogLevel.Warn, channel, 0, objects);
        }

        public static void ErrorCh(string channel, int errorCode, params object[] objects)
        {
            Write(LogLevel.Error, channel, errorCode, objects);
        }

        public static void Info(CharArray message, string channel = null)
        {
            Ring.EndMessage(message, LogLevel.Info, channel, 0, null, 1);
        }

        public static void Warn(CharArray message, string channel = null)
        {
            Ring.EndMessage(message, LogLevel.Warn, channel, 0, null, 1);
        }

        /// <summary>
        /// Without an error code, a non-zero messageHash (e.g. of a stack trace text) gives the code, in the
        /// same 900000000-999999999 range as a code made from a recorded stack.
        /// </summary>
        public static void Error(CharArray message, int errorCode = 0, string channel = null, int messageHash = 0)
        {
            if (errorCode == 0 && messageHash != 0)
            {
                errorCode = 900000000 + Math.Abs(messageHash % 100000000);
            }
            Ring.EndMessage(message, LogLevel.Error, channel, errorCode, null, 1);
        }

        private static void Write(LogLevel level, string channel, int errorCode, object[] objects)
        {
            var ring = Ring;
            var message = ring.Start();
            Exception exception = null;
            if (objects == null) objects = new object[] { null };
            for (int i = 0; i < objects.Length; i++)
            {
                if (i > 0) message.Write(' ');
                var o = objects[i];
                if (exception == null) exception = o as Exception;
                var unityObject = o as UnityEngine.Object;
                if (!ReferenceEquals(unityObject, null)) message.Write(unityObject);
                else message.Write(o);
            }
            // Skips this method and the public one above it, so a recorded stack starts at the caller.
            ring.EndMessage(message, level, channel, errorCode, exception, 2);
        }
    }
}
