using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using com.torvinex.logger;
using TorviNex;
using UnityEngine;
using Console = System.Console;
using Debug = System.Diagnostics.Debug;

namespace com.torvinex.logger.logstash
{
	/// <summary>
	/// 
	/// This uses the logstash (http://logstash.net/) json logstream format.
	/// 
	/// The "@message" field will contain the message string.
	/// Values in the "@fields" will be set as event fields.
	/// Everything else will be dumped to the log as JSON data.
	/// If logs go to logstash+elasticsearch, all named fields will be searchable as per normal in logstash.
	/// 
	/// LogstashLogger will send messages to Logstash asynchronously.
	/// If it fails to send a message, it will automatically try to resend it later, 
	/// storing any unsent messages locally in LogstashLoggerSettings.TransactionDirectory.
	/// 
	/// Logstash should be configured as follows:
	/// 
	///	input 
	/// {
	///    tcp {
	///        codec => json_lines
	///        port => 23234
	///        message_format => '%{message}'
	///    }
	///}
	///
	/// </summary>
	public class LogstashLogger : ILogHandler
	{
		private ILogstashSender logstashSender;
		private LogstashLoggerSettings settings;
		/// <summary>
		/// Set to the thread that built the latest logger. Calls from any other thread are handed
		/// to the servicer.
		/// </summary>
		private static Thread mainThread;
		private LogstashMainThreadServicer _mainThreadServicer;
		private LogEntry previouslySentToLogstash;
		private int previouslySentNumTimesRepeated;
			
		/// <summary>
		/// Create a logstash logger
		/// </summary>
		/// <param name="host">Hostname</param>
		/// <param name="port">Port to send the data to, use 443 for an SSL connection or anything else for a plain TCP connection</param>
		/// <param name="jsonSerializer">
		/// Function used to serialize a dictionary to json. Can be as simple as <code>(dict) => LitJson.JsonMapper.ToJson(dict)</code> 
		/// using http://lbv.github.io/litjson/
		/// </param>
		[Obsolete("You should be using the LogstashLoggerSettings overload")]
		public LogstashLogger(string host, int port, Func<Dictionary<string, object>, string> jsonSerializer,
			Action<Dictionary<string, object>> extraFieldsPopulator = null)
			: this(new LogstashLoggerSettings
			{
				ExtraFieldsPopulator = extraFieldsPopulator,
				Host = host,
				Port = port,
				JsonSerializer = jsonSerializer
			})
		{
		}

		/// <summary>
		/// Holds the first logger created. Later instances do not replace it.
		/// </summary>
		public static LogstashLogger Instance { get; private set; }

		public ILogStrategy SenderStrategy { get { return settings.SenderStrategy; } }

		public LogstashLogger(LogstashLoggerSettings settings)
			: this(settings, new LogstashSender(settings))
		{
			this.settings = settings;
			logstashSender = new LogstashSender(settings);
			((LogstashSender) logstashSender).Startup();
		}


		private int resendRepetitionsThreshold = 10;

		public LogstashLogger(LogstashLoggerSettings settings, ILogstashSender sender)
		{
			if (Instance == null) Instance = this;

			this.settings = settings;
			this.logstashSender = sender;
			mainThread = Thread.CurrentThread;
			try
			{
				// Throws outside Unity, and then _mainThreadServicer stays null, so every entry is
				// handled on the calling thread.
				_mainThreadServicer = LogstashMainThreadServicer.Get(this);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Not running in Unity (I hope this is a unit test run): " + e);
			}
		}

		/// <summary>
		/// One builder per thread, so concurrent sends never share a buffer.
		/// </summary>
		[ThreadStatic]
		private static StringBuilder loggerStringBuilder;


		public void Init()
		{

		}

		public void Destroy()
		{

		}

		public virtual void HandleLog(int entryIndex, LogEntry entry)
		{
			// Queued entries are handled later from the servicer's Update. entryIndex is not kept.
			if (Thread.CurrentThread != mainThread && _mainThreadServicer != null)
			{
				_mainThreadServicer.EnqueueHandleLog(entryIndex, entry);
				return;
			}

			DoHandleLog(entry);
		}

		/// <summary>
		/// Resend log entries if repetitions hits these numbers, then multiply each by 10 (essentially exponential backoff)
		/// </summary>

		internal void DoHandleLog(LogEntry entry)
		{
			var shouldSend = settings.SenderStrategy.ShouldSendLog(settings, entry);
			if (shouldSend)
			{
				if (settings.SenderStrategy.IsLogMessageDuplicate(settings, previouslySentToLogstash, entry))
				{
					previouslySentNumTimesRepeated++;

					// A run of identical entries is sent at the 10th, 100th, 1000th repeat and so
					// on. The repeats in between are only counted.
					shouldSend = previouslySentNumTimesRepeated == resendRepetitionsThreshold;
					if (shouldSend) resendRepetitionsThreshold *= 10; // like inverted exponential backoff
				}
				else
				{
					// A different entry ends the run; it is sent and counts as 1.
					resendRepetitionsThreshold = 10;
					previouslySentNumTimesRepeated = 1;
				}
			}

			if (shouldSend)
			{
				var fields = new Dictionary<string, object>
				{
					{"channel", entry.channel},
					{"level", entry.level.ToString()},
				};
				// Only repeat sends carry the count, for example 10 or 100.
				if (previouslySentNumTimesRepeated > 1)
				{
					// not using bool (skipRepeats) to maintain backwards-compatability with dashboards
					fields["repetitions"] = previouslySentNumTimesRepeated;
				}
				if (entry.stackTrace != null)
				{
					fields["stackTrace"] = entry.stackTrace.ToString();
				}
				if (entry.exception != null)
				{
					System.Collections.IDictionary exceptionData = entry.exception.Data;
					if (exceptionData != null)
					{
						foreach (var key in exceptionData.Keys)
						{
							try
							{
								var keyStr = key.ToString();
								// Entries with a null value, or whose key matches an existing
								// field name, are left out. Any exception while reading an entry
								// is swallowed.
								if (!fields.ContainsKey(keyStr) && exceptionData[key] != null)
								{
									fields["exceptionData." + keyStr] = exceptionData[key].ToString();
								}
							}
							catch
							{
							}
						}
					}
					fields["exceptionType"] = entry.exception.GetType().FullName;
				}
				if (settings.AutoExtractExtraParameters)
				{
					ExtractExtraParametersFromObjects(fields, entry.message);
				}
				// The error code is sent when it is nonzero or the level is Error or higher.
				// Otherwise the field is omitted.
				SendWithStandardFields(entry.message.ToString(), fields, entry.errorCode != 0 || entry.level >= LogLevel.Error ? entry.errorCode : (int?)null);
				// Keeps this entry as the base for the next duplicate check.
				previouslySentToLogstash.CopyFrom(entry);
			}
		}

		/// <summary>
		/// The map is filled in place. A null map is replaced by a new one.
		/// </summary>
		public virtual void SendWithStandardFields(string message, Dictionary<string, object> fields = null, int? errorCode = null)
		{
			if (fields == null) fields = new Dictionary<string, object> { };

			PopulateFields(fields, errorCode);

			// When both are set, CollaterConfig takes precedence over LogHistoryLength.
			if (settings.LogHistoryLength > 0 || settings.CollaterConfig != null)
			{
				if (loggerStringBuilder == null) loggerStringBuilder = new StringBuilder();
				else loggerStringBuilder.Length = 0; // clear

				if (settings.CollaterConfig != null) LogCollator.CollateCountedMessages(loggerStringBuilder, settings.CollaterConfig);
				else LogCollator.CollateLatestMessagesTo(loggerStringBuilder, settings.LogHistoryLength);

				fields["previousLogMessages"] = loggerStringBuilder.ToString();
			}

			logstashSender.Send(message, fields);
		}

		protected virtual void PopulateFields(Dictionary<string, object> fields, int? errorCode = null)
		{
			// Both local and UTC times use the ISO 8601 round-trip format.
			fields["clientDate"] = DateTime.Now.ToString("O");
			fields["clientUtcDate"] = DateTime.UtcNow.ToString("O");
			if (errorCode != null) AddErrorCode(fields, errorCode.Value);

			// Runs after the date and error code are set, so it can overwrite them.
			if (settings.ExtraFieldsPopulator != null) settings.ExtraFieldsPopulator(fields);
		}

		[ThreadStatic]
		private static CharArray paramTemp;

		/// <summary>
		/// Finds lines like:
		/// 
		/// This is a message which has X = 23 and Y = 24, where X is
		/// 
		/// Which yields X = 23, Y = 24
		/// </summary>
		private static void ExtractExtraParametersFromObjects(Dictionary<string, object> parameters, CharArray message)
		{
			// Per-thread scratch buffer, cleared before each use.
			if (paramTemp == null) paramTemp = new CharArray(null);
			else paramTemp.Length = 0;

			// Example: "X = 23 and Y = 24" yields X="23" and Y="24". Only the single word before
			// each '=' becomes the name.
			for (var searchStart = 0; searchStart < message.Length; searchStart++)
			{
				var equalSignIndex = message.FindIndexForward((ch) => ch == '=', searchStart, message.Length);
				if (equalSignIndex == -1) break;

				var afterEqualSignIndex = equalSignIndex + 1;
				var endIndex = message.Length;
				message.ReadStructureOrWord(ref afterEqualSignIndex, ref endIndex);

				if (endIndex > afterEqualSignIndex) // has an extractible name/value
				{
					// The name search stops at searchStart, so a name never reaches back into the
					// previous value.
					message.CopyLastWord(searchStart - 1, equalSignIndex - 1, paramTemp);

					if (paramTemp.Length > 0) // place where scan started
					{
						var name = paramTemp.ToString();
						paramTemp.Length = 0;
						// The first value for a name wins, and existing fields are never
						// overwritten.
						if (!parameters.ContainsKey(name))
						{
							paramTemp.Write(message.Chars, afterEqualSignIndex, endIndex - afterEqualSignIndex);
							var value = paramTemp.ToString();
							paramTemp.Length = 0;
							parameters[name] = value;
						}
					}

					// we know there's no new equals sign b/w end of value and endIndex, so skip straight to end of structure
					searchStart = endIndex;
				}
				else
				{
					// skip directly to end of current "word", since a word could end up being a chain of sub-structures (could just do +1, but tries to save time)
					searchStart = endIndex;
				}
			}
		}

		/// <summary>
		/// Skips duplicate filtering and the standard fields.
		/// </summary>
		public virtual void SendRaw(string message, Dictionary<string, object> fields = null)
		{
			logstashSender.Send(message, fields);
		}

		protected virtual void AddErrorCode(Dictionary<string, object> fields, int errorCode)
		{
			fields["errorCode"] = errorCode.ToString();
		}

		public void Service ()
		{
			logstashSender.Service ();
		}
	}

	/// <summary>
	/// Drains entries queued from other threads during Update, so they are handled on Unity's main
	/// thread.
	/// </summary>
	internal class LogstashMainThreadServicer : MonoBehaviour
	{
		private static LogstashMainThreadServicer instance;
		static internal LogstashMainThreadServicer Get(LogstashLogger logger)
		{
			// Reuses an existing root object of this name before creating one. DontDestroyOnLoad
			// keeps it across scene loads.
			if (!instance)
			{
				var go = GameObject.Find("/LogstashMainThreadServicer");
				if (go) instance = go.GetComponent<LogstashMainThreadServicer>();
				if (!go || !instance)
				{
					go = new GameObject("LogstashMainThreadServicer", typeof(LogstashMainThreadServicer));
				}
				DontDestroyOnLoad(go);
				instance = go.GetComponent<LogstashMainThreadServicer>();
			}

			// Each Get call rebinds the servicer to the latest logger.
			instance.logger = logger;
			return instance;
		}

		private LogstashLogger logger;

		internal void EnqueueHandleLog(int index, LogEntry entry)
		{
			// One lock guards both enqueue and dequeue, because producers run on other threads.
			lock (logEntries)
			{
				logEntries.Enqueue(entry);
			}
		}

		private readonly Queue<LogEntry> logEntries = new Queue<LogEntry>(32);

		private void Update()
		{
			while (true)
			{
				LogEntry next;
				lock (logEntries)
				{
					// Entries are dequeued under the lock but handled outside it, so producers are
					// not blocked while a send runs.
					if (logEntries.Count == 0) break;
					next = logEntries.Dequeue();
				}
				logger.DoHandleLog(next);
			}
		}
	}
}
