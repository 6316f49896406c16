/*
 * Decides which log entries are sent to logstash and when two entries count as repeats.
 * Per-channel minimum levels set through SetChannelMinSendLevel override the settings'
 * MinErrorLevel, and a channel with no entry, or a null channel, falls back to it.
 */
using System;
using System.Collections.Generic;

namespace com.torvinex.logger.logstash
{
	public interface ILogStrategy
	{
		bool ShouldSendLog(LogstashLoggerSettings settings, LogEntry message);
		bool IsLogMessageDuplicate(LogstashLoggerSettings settings, LogEntry previous, LogEntry incoming);
		/// <summary>
		/// Sets the channel-specific minimum send level to send a log
		/// </summary>
		/// <param name="channel">Channel to configure</param>
		/// <param name="minSendLevel">Minimum send level</param>
		void SetChannelMinSendLevel(string channel, LogLevel minSendLevel);
	}

	public class DefaultSenderStrategy : ILogStrategy
	{
		private readonly Dictionary<string, LogLevel> levelForChannel = new Dictionary<string, LogLevel>(StringComparer.Ordinal);
		public void SetChannelMinSendLevel(string channel, LogLevel minSendLevel)
		{
			levelForChannel[channel] = minSendLevel;
		}

		/// <summary>
		/// An entry passes if its level reaches the channel minimum, or, when MinErrorCode is not
		/// -1, if its error code is at least MinErrorCode. For example, with the defaults Error and
		/// 1, an Info entry with error code 5 is sent.
		/// </summary>
		public virtual bool ShouldSendLog(LogstashLoggerSettings settings, LogEntry message)
		{
			LogLevel logLevel;
			if (message.channel == null || !levelForChannel.TryGetValue(message.channel, out logLevel))
			{
				logLevel = settings.MinErrorLevel;
			}
			if (message.level >= logLevel) return true;
			if (settings.MinErrorCode != -1 && message.errorCode >= settings.MinErrorCode) return true;
			return false;
		}

		/// <summary>
		/// A repeat needs the same level, channel string, error code and message contents.
		/// </summary>
		public virtual bool IsLogMessageDuplicate(LogstashLoggerSettings settings, LogEntry previous, LogEntry incoming)
		{
			return incoming.level == previous.level
				&& incoming.channel == previous.channel
				&& incoming.errorCode == previous.errorCode
				&& incoming.message.AreContentsEqual(previous.message);
		}
	}
}
