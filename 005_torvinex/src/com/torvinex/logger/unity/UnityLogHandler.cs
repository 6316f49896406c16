/*
 * Routes Unity's log callbacks into Logger: asserts, errors and exceptions go to Error, warnings
 * to Warn and plain logs to Info.
 */
using UnityEngine;
using com.torvinex.logger;
namespace com.torvinex.logger.unity
{
	public class UnityLogHandler
	{
		public static bool UnityLogsToLogger = true;
		public static void Install()
		{
			Install(true);
		}

		/// <summary>
		/// Unsubscribes from both events first, so repeated calls leave one subscription; the
		/// threaded event can fire off the main thread.
		/// </summary>
		public static void Install(bool multiThreaded)
		{
			Application.logMessageReceivedThreaded -= ApplicationOnLogMessageReceived;
			Application.logMessageReceived -= ApplicationOnLogMessageReceived;

			if (multiThreaded) Application.logMessageReceivedThreaded += ApplicationOnLogMessageReceived;
			else Application.logMessageReceived += ApplicationOnLogMessageReceived;
		}

		private static void ApplicationOnLogMessageReceived(string condition, string stacktrace, LogType logType)
		{
			// Returning here stops forwarding without unsubscribing.
			if (!UnityLogsToLogger) return;

			var joined = Logger.Start();
			joined.Write(condition);

			switch (logType)
			{
				case LogType.Assert:
				case LogType.Error:
				case LogType.Exception:
					// The hash covers only the stack trace text after the inserted newline, and it
					// stays 0 when there is no stack trace.
					var hash = 0;
					if (!string.IsNullOrEmpty(stacktrace))
					{
						joined.Write('\n');
						var messageEnd = joined.Length;
						joined.Write(stacktrace);
						hash = joined.GetStableMessageHash(messageEnd, joined.Length);
					}
					Logger.Error(joined, messageHash: hash);
					break;
				case LogType.Warning:
					Logger.Warn(joined);
					break;
				case LogType.Log:
					Logger.Info(joined);
					break;
				default:
					throw new System.ArgumentOutOfRangeException("logType", logType, null);
			}
		}
	}
}
