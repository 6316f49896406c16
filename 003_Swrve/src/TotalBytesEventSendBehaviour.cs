using System.Collections.Generic;
using System.Text;

/// <summary>
/// TotalBytesEventSendBehaviour controls the sending of events based on the total size in bytes (UTF8) of the
/// event stings
/// </summary>
public class TotalBytesEventSendBehaviour : IEventSendBehaviour
{
    public TotalBytesEventSendBehaviour()
    {
        // A threshold of 1 means any non-empty event triggers a send; zero or less would also send
        // on an empty queue.
        BytesToSendThreshold = 1;
    }
    /// <summary>
    /// Gets or sets the bytes to send threshold.
    /// </summary>
    /// <value>
    /// The bytes to send threshold.
    /// </value>
    public int BytesToSendThreshold
    {
        get;
        set;
    }

    /// <summary>
    /// Whethers the events should be sent.
    /// </summary>
    /// <param name="eventQueue">The event queue.</param>
    /// <returns></returns>
    public bool ShouldSend(Queue<string> eventQueue)
    {
        int bytesInQueue = 0;

        if (eventQueue != null && eventQueue.Count > 0)
        {
            foreach (string eventString in eventQueue)
            {
                // A null event in the queue would throw here, unlike the batcher, which skips
                // nulls.
                bytesInQueue += Encoding.UTF8.GetBytes(eventString).Length;

                //early out if we are already delivering enough content
                if (bytesInQueue >= BytesToSendThreshold)
                {
                    break;
                }
            }
        }
        
        // Counts UTF8 bytes of the raw strings, without the newlines the encoder later adds.
        return bytesInQueue >= BytesToSendThreshold;
    }

    /// <summary>
    /// Notifies the specified behaviour that there has been a send.
    /// </summary>
    public void NotifyOfSend()
    {
    }
}
