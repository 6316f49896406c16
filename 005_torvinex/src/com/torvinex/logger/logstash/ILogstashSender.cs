/*
 * Contract for queuing a message with its fields and for servicing delivery.
 */
using System.Collections.Generic;

namespace com.torvinex.logger.logstash
{
    public interface ILogstashSender
    {
        void Send(string message, Dictionary<string, object> fields);
        void Service();
    }
}
