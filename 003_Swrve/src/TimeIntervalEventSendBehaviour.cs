using System;
using System.Collections.Generic;

/// <summary>
/// TimeIntervalEventSendBehaviour controls the sending of events based on the
/// time difference between its previous sending and "now"
/// </summary>
public class TimeIntervalEventSendBehaviour : IEventSendBehaviour
{
    /// <summary>
    /// Gets or sets the send interval.
    /// </summary>
    /// <value>
    /// The send interval.
    /// </value>
    public TimeSpan SendInterval { get; set; }

    /// <summary>
    /// Gets the last send time.
    /// </summary>
    /// <value>
    /// The last send time.
    /// </value>
    public DateTime LastSendTime { get; private set; }

    /// <summary>
    /// Gets the current time.
    /// </summary>
    /// <returns></returns>
    public virtual DateTime GetNow()
    {
        // Local time; a clock change can shorten or lengthen the wait before the next send.
        return DateTime.Now;    
    }

    /// <summary>
    /// Whethers the eventQueue should be sent.
    /// </summary>
    /// <param name="eventQueue">The event queue.</param>
    /// <returns></returns>
    public bool ShouldSend(Queue<string> eventQueue)
    {
        DateTime now = GetNow();
        // LastSendTime starts at DateTime.MinValue, so the first check is always true until
        // NotifyOfSend is called.
        return now - LastSendTime >= SendInterval;
    }

    /// <summary>
    /// Notifies the specified behaviour that there has been a send made.
    /// </summary>
    public void NotifyOfSend()
    {
        // Call this after each send, or ShouldSend keeps returning true.
        LastSendTime = GetNow(); 
    }
}
