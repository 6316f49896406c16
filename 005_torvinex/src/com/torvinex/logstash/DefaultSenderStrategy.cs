/*
 * Default ILogStrategy. Per-channel minimum levels decide what is sent, and channels without an
 * entry fall back to settings.MinErrorLevel. Two messages count as duplicates when their level,
 * channel and error code match and their argument arrays are equal element by element.
 */
using System;
using System.Collections.Generic;

namespace com.torvinex.logstash
{
	public class DefaultSenderStrategy : ILogStrategy
	{
        readonly Dictionary<string, LogLevel> levelForChannel = new Dictionary<string, LogLevel>(StringComparer.Ordinal);
        
        public DefaultSenderStrategy()
		{
		}
		
		public void SetChannelMinSendLevel(string channel, LogLevel minSendLevel)
		{
			// Setting the same channel again replaces its level. Keys are compared ordinally, so
			// the check is case-sensitive.
			levelForChannel[channel] = minSendLevel;
		}
		
		public virtual bool ShouldSendLog(LogstashLoggerSettings settings, LogMessage message)
		{
			LogLevel minLevel;
			// For example, a Warn on a channel set to Info is sent. The same Warn on an
			// unregistered channel is dropped under the default MinErrorLevel of Error.
			if(message.channel == null || !levelForChannel.TryGetValue(message.channel, out minLevel))
			{
				minLevel = settings.MinErrorLevel;
			}
			
			// Levels compare in declaration order: Debug < Info < Log < Warn < Error.
			return message.level >= minLevel;
		}
		
		public virtual bool IsLogMessageDuplicate(LogstashLoggerSettings settings, LogMessage previous, LogMessage incoming)
		{
			bool isDupe = incoming.level == previous.level && incoming.channel == previous.channel && incoming.errorCode == previous.errorCode;
			if(isDupe)
			{
				bool hasObjects = incoming.objects != null && incoming.objects.Length > 0;
				if(hasObjects)
				{
					//checks all the arguments to see if it's actually a duplicate
					if(previous.objects != null && incoming.objects.Length == previous.objects.Length)
					{
						for(int i=0;i<incoming.objects.Length;i++)
						{
							var oldObject = previous.objects[i];
							var newObject = incoming.objects[i];
							
							if(oldObject != null)
							{
								// Each element uses its own Equals, so reference types without an
								// override match only when they are the same instance.
								if(!oldObject.Equals(newObject))
								{
									isDupe = false;
									break;
								}
							}
							else if(newObject != null)
							{
								isDupe = false;
								break;
							}
							
						}
					}
					else
					{
						isDupe = false;
					}
				}
				//if the was no arguments to begin with, we consider it equal only if it was also the last one
				else if(previous.objects != null && previous.objects.Length > 0)
				{
					isDupe = false;
				}
			}
			
			return isDupe;
		}
	}
}
