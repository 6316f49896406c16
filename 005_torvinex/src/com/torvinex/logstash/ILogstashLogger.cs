namespace com.torvinex.logstash
{
    /// <summary>
    /// Decides which logs are sent to a logstash server.
    /// </summary>
	public interface ILogStrategy
	{
		/// <summary>
		/// Re-tweak this if you'd like to send all logs, or only logs coming from a certain channel, or above certail levels
		/// </summary>
		bool ShouldSendLog( LogstashLoggerSettings settings, LogMessage message );
		
		/// <summary>
		/// The filtering uses duplicate detection. Assuming the developer we've done a poor job, we've alerted a modest amount of times.
		/// This makes sure the logstash server doesn't, by detecting short bursts of exactly the same logs.
		/// </summary>
		bool IsLogMessageDuplicate(LogstashLoggerSettings settings, LogMessage previousMessage, LogMessage incomingMessage);
	}

	/// <summary>
	/// Order matters: the strategy compares levels with &gt;=, so Error is the most severe.
	/// </summary>
	public enum LogLevel {
		Debug,
  		Info,
    	Log,
    	Warn,
    	Error
	}

	/// <summary>
	/// A log as seen by the strategy; objects holds the raw arguments, which are compared for
	/// duplicates.
	/// </summary>
	public struct LogMessage
	{
		public LogLevel level;
	    public string channel;
    	public object[] objects;
        public int? errorCode;
	}
}
