/*
 * Policy for the logstash output: given the settings, decides whether an entry is sent and whether
 * it duplicates the previous entry.
 */
namespace com.torvinex.logger.logstash
{
    public interface ILogStrategy
    {
        bool ShouldSendLog( LogstashLoggerSettings settings, LogEntry message);
        bool IsLogMessageDuplicate( LogstashLoggerSettings settings, LogEntry previousMessage, LogEntry incomingMessage);
    }
}
