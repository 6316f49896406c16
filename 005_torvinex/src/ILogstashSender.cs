/*
 * Sends one message with optional fields, and Service keeps queued sends going.
 */
using System.Collections.Generic;

public interface ILogstashSender
{
    void Send(string message, Dictionary<string, object> fields = null);

    void Service();
}
