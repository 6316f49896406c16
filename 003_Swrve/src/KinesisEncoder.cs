using System.Text;
using System.Collections.Generic;

/// <summary>
/// KinesisEncoder. This encoders the events from the sender into the byte array being sent to
/// the Kinesis firehose
/// </summary>
public class KinesisEncoder
{
    /// <summary>
    /// Encodes the specified events.
    /// </summary>
    /// <param name="events">The events.</param>
    /// <returns></returns>
    public byte[] Encode(List<string> events)
    {
        // Each non-empty event becomes one line, ending with Environment.NewLine, so the stream
        // receives newline-delimited records.
        StringBuilder eventsToSend = new StringBuilder();

        if (events != null)
        {
            for (int i = 0; i < events.Count; i++)
            {
                string eventData = events[i];

                if (!string.IsNullOrEmpty(eventData))
                {
                    eventsToSend.AppendLine(eventData);
                }
            }
        }

        byte[] bytes = Encoding.UTF8.GetBytes(eventsToSend.ToString());

        // Null, empty or all-blank input yields null rather than an empty array, so callers must
        // handle a null payload.
        if (bytes.Length == 0)
        {
            bytes = null;
        }

        return bytes;
    }
}
