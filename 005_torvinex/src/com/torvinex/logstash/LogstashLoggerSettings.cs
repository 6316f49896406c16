using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.torvinex.logstash
{
	/// <summary>
	/// Settings for LogstashLogger and its sender; all fields can be changed after construction.
	/// </summary>
	public class LogstashLoggerSettings
	{
		/// <summary>
		/// Logs below this level are not sent unless the strategy sets a channel-specific level.
		/// </summary>
		public LogLevel MinErrorLevel = LogLevel.Error;

        //the maximum size to be kept on disk for offline messages.
        public long MaxOfflineStorage = 1024*1024*4;
		
		public string Host;
		/// <summary>
		/// Port 443 makes the sender use TLS.
		/// </summary>
		public int Port;

        //max size for fields. Longer strings will get truncated for indexing.
        public int MaxFieldLength = 32 * 1024;

		public Func<Dictionary<string, object>, string> JsonSerializer;

		public ILogStrategy SenderStrategy = new DefaultSenderStrategy();

        //sometimes to access-points aren't instantly available, of if the system
        //just lost its internet connection, we should attempt an ever increasing delay to re-establish connection.
        //if connection is established, the timeout shouldn't be hit.
		public TimeSpan InitialReconnectDelay = TimeSpan.FromSeconds(10);
		public TimeSpan MaximumReconnectDelay = TimeSpan.FromMinutes(3);
		/// <summary>
		/// Each failed attempt multiplies the delay: 10 s, 12.5 s, 15.6 s and so on, capped at 3
		/// minutes.
		/// </summary>
		public float ReconnectDelayIncrease = 1.25f;
			
		/// <summary>
		/// LogSendInterval is the pause after each sent message; LogSendWaitBeforeClosing is how
		/// long an idle connection stays open waiting for more.
		/// </summary>
		public TimeSpan LogSendInterval = TimeSpan.FromMilliseconds(100);
		public TimeSpan LogSendWaitBeforeClosing = TimeSpan.FromSeconds(3);

        //will save the n-lines of debug messages against, and send this within an error log.
        public int LogHistoryLength;

        //The processing procedure will extract parameters from logs where the name ends with an "=",
        //if any of those parameters don't exist, they will be added into the fields we send to logstash.
        //Example: Logger.Debug("MyIntValue=", 10, "SuperStringValue=", "Hello world");
        //will automatically result in this: fields: { MyIntValue: 10, SuperStringValue: "Hello world" }
        //this feature is useful if you want to debug a hidden parameter from the outside, i.e. the login token.
        public bool AutoExtractExtraParameters;

        //Useful if you want to add or replace extra parameters on the fly. You can populate default, for instance user ID, 
        //or any other parametrs if you need to.
        public Action<Dictionary<string, object>> ExtraFieldsPopulator;
        
        /// <summary>
        /// Each queued message is saved here as a file until it is delivered.
        /// </summary>
        public string TransactionDirectory;
        
		/// <summary>
		/// By default it uses a LogstashSender folder under Unity's persistent data path.
		/// </summary>
		public LogstashLoggerSettings()
            : this(Path.Combine(Application.persistentDataPath, "LogstashSender"))
        {
        }
        
		public LogstashLoggerSettings( string transactionDirectory )
		{
            this.TransactionDirectory = transactionDirectory;
		}
	}
}
