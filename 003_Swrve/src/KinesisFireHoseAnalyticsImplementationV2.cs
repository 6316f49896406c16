/*
 * Sends analytics events by handing them to a message queue and dispatching the queue's outbound
 * message one at a time. LogEvent serializes the parameters to JSON and adds them to the queue.
 * SendEvents takes the queue's current outbound message, optionally stamps dispatch times with the
 * current UTC time, and passes the bytes to the dispatcher. On success the outbound message is
 * deleted and the next one is sent at once, chaining until the queue offers nothing. On failure
 * the message is not deleted, so the queue can offer it again later.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using System.Text;

public class KinesisFireHoseAnalyticsImplementationV2 : IKinesisImplementation
{
    private const string Channel = "Analytics/Kinesis";

    private IKinesisMessageQueue MessageQueue;

    private IEventDispatcher EventDispatcher;
    
    // Needed to grab UTC now
    private ITimeProvider TimeProvider;

    /// <summary>
    /// True while a dispatcher call is in flight. It stops a second send from starting before the
    /// callback clears it.
    /// </summary>
    private bool Sending;

    private int SuccessCount;

    private int FailCount;

    private int EventsCount;

    private int BytesSent;

    private bool ShouldSendDispatchTime;

    public KinesisFireHoseAnalyticsImplementationV2(
        IKinesisMessageQueue messageQueue, 
        IEventDispatcher eventDispatcher,
        ITimeProvider timeProvider,
        bool shouldSendDispatchTime
        )
    {
        this.MessageQueue = messageQueue;
        this.EventDispatcher = eventDispatcher;
        this.ShouldSendDispatchTime = shouldSendDispatchTime;
        this.TimeProvider = timeProvider;
    
        Logger.DebugCh(Channel, "V2 Setup");
    }

    /// <summary>
    /// Builds a fresh snapshot on every read. BytesQueued is the in-memory buffer size plus the
    /// bytes the queue has persisted.
    /// </summary>
    public AnalyticsStats stats
    {
        get
        {
            return new AnalyticsStats()
            {
                SendSuccesses = SuccessCount,
                SendFailures = FailCount,
                Events = EventsCount,
                BytesQueued = MessageQueue.Buffered + MessageQueue.Persisted,
                BytesSent = this.BytesSent
            };
        }
    }

    public void Flush()
    {
        SendEvents();
    }

    /// <summary>
    /// Only pausing acts. Memory is written to disk before sending, so the outbound pick can
    /// include events that were only buffered. Resuming does nothing.
    /// </summary>
    public void Pause(bool pauseStatus)
    {
        if( pauseStatus )
        {
            this.MessageQueue.WriteMemoryToDisk();
            SendEvents();
        }
    }

    /// <summary>
    /// eventName is not used. Only the parameters dictionary is serialized, and null is treated as
    /// an empty JSON object.
    /// </summary>
    public void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        Dictionary<string, object> eventParams = parameters;

        if (eventParams == null)
        {
            eventParams = new Dictionary<string, object>();
        }

        try
        {
            string eventJson = Json.Serialize(eventParams);

            this.MessageQueue.Add(eventJson);
        }
        catch (Exception ex)
        {
            Logger.WarnCh(Channel, LogCode.ExceptionEncountered, "Failed to queue event", ex);
        }

        EventsCount++;    
    }
        
    public void SendEvents()
    {
        if (!this.Sending)
        {
            IKinesisMessage outbound = MessageQueue.Outbound;

            if (outbound != null)
            {
                this.Sending = true;
                byte[] outboundPayload = outbound.Payload;

                if( ShouldSendDispatchTime )
                {
                    var currentTime = DateUtils.DateTimeToUnixMs(this.TimeProvider.GetUtcNow());
                    // Decodes the payload to text, passes it through
                    // DispatchTimes.SetAllDispatchTimes with the current Unix millisecond time,
                    // and re-encodes it as UTF-8. Only the local copy changes; the outbound
                    // message keeps its original bytes.
                    outboundPayload = Encoding.UTF8.GetBytes(DispatchTimes.SetAllDispatchTimes(outbound.PayloadAsString, currentTime.ToString()));
                }

                // Counts the bytes handed to the dispatcher on every attempt, whether or not the
                // send succeeds.
                this.BytesSent += outboundPayload.Length;

                this.EventDispatcher.Send(outboundPayload, delegate (bool success, Exception exception)
                {
                    // Cleared before the chained SendEvents call so that call is not blocked by
                    // the flag.
                    this.Sending = false;
                    if (success)
                    {
                        MessageQueue.DeleteOutbound();
                        this.SuccessCount++;
                        this.SendEvents();
                    }
                    else
                    {
                        this.FailCount++;
                    }
                });
            }
        }
    }

    public void Destroy()
    {
        MessageQueue.WriteMemoryToDisk();
    }

    public void Quit()
    {
        MessageQueue.WriteMemoryToDisk();
    }

    public void Purge()
    {
        MessageQueue.Purge();
    }
}
