/*
 * Holds the configuration that the logstash logger and sender read: send filtering, connection
 * target, offline storage limit, field trimming and reconnect timing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.logger;
using UnityEngine;

namespace com.torvinex.logger.logstash
{
    public class LogstashLoggerSettings
    {
        public LogCollator.CollaterConfig CollaterConfig = new LogCollator.CollaterConfig();

		public LogLevel MinErrorLevel = LogLevel.Error;
		public int MinErrorCode = 1;
        public string Host;
		public int Port;

		/// <summary>
		/// Send drops new messages once the queued bytes exceed this value, which is 4 MiB by
		/// default.
		/// </summary>
		public long MaxOfflineStorageBytes = 1024 * 1024 * 4;
		/// <summary>
		/// Longer string field values, including those in nested dictionaries, are cut to this many
		/// characters before serialization.
		/// </summary>
		public int MaxFieldLength = 32500;
		public Func<Dictionary<string, object>, string> JsonSerializer;

		public ILogStrategy SenderStrategy = new DefaultSenderStrategy();

		public int LogHistoryLength;
		public bool AutoExtractExtraParameters;
		public Action<Dictionary<string, object>> ExtraFieldsPopulator;

		/// <summary>
		/// Directory to use to store logs persistently
		/// </summary>
		public string TransactionDirectory;

		public TimeSpan InitialReconnectDelay = TimeSpan.FromSeconds(10);
		public TimeSpan MaximumReconnectDelay = TimeSpan.FromMinutes(3);

		/// <summary>
		/// Delay increases will be multiplied by this amount
		/// </summary>
		public float ReconnectDelayIncrease = 1.25f;
		/// <summary>
		/// Pause after each message is sent, before the next write on the same connection.
		/// </summary>
		public TimeSpan LogSendInterval = TimeSpan.FromMilliseconds(100);
		/// <summary>
		/// How long an open connection waits for a new message before it closes.
		/// </summary>
		public TimeSpan LogSendWaitBeforeClosing = TimeSpan.FromSeconds(3);

		/// <summary>
		/// Defaults the transaction directory to a LogstashSender folder under Unity's persistent
		/// data path.
		/// </summary>
		public LogstashLoggerSettings() : this(Path.Combine(Application.persistentDataPath, "LogstashSender"))
		{
		}

		public LogstashLoggerSettings(string transactionDirectory)
		{
			TransactionDirectory = transactionDirectory;
		}
    }
}
