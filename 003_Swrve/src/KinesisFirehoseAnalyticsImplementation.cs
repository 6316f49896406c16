/*
 * Sends analytics events by keeping them as JSON strings in an in-memory queue and shipping them
 * in batches through an event dispatcher. Construction loads any events saved by the persistence
 * store into the queue and then clears the store. SendEvents runs when a send behaviour agrees or
 * Flush has set ForceSend. It takes one batch through the batcher, encodes it with KinesisEncoder
 * and dispatches it, keeping the batch and payload until success so a failed batch is sent again.
 * Pausing, destroying or quitting saves the queue and empties it; resuming merges saved events
 * back ahead of the in-memory ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiniJSON;

public class KinesisFirehoseAnalyticsImplementation : IKinesisImplementation
{
    private const string Channel = "Analytics/Kinesis";

    /// <summary>
    /// Takes every collaborator, including a time provider, from the caller. See setup for which
    /// arguments may be null.
    /// </summary>
    public KinesisFirehoseAnalyticsImplementation(IEventDispatcher eventDispatcher, ICollection<IEventSendBehaviour> sendBehaviors, IEventBatcher eventBatcher, IEventPersistance eventPersistance, ITimeProvider timeProvider, bool shouldSendDispatchTime)
    {
        this.setup(eventDispatcher, sendBehaviors, eventBatcher, eventPersistance, timeProvider, shouldSendDispatchTime);
    }

    /// <summary>
    /// Same as the previous constructor, but uses a real TimeProvider and turns dispatch-time
    /// stamping off.
    /// </summary>
    public KinesisFirehoseAnalyticsImplementation(IEventDispatcher eventDispatcher, ICollection<IEventSendBehaviour> sendBehaviors, IEventBatcher eventBatcher, IEventPersistance eventPersistance)
    {
        this.setup(eventDispatcher, sendBehaviors, eventBatcher, eventPersistance, new TimeProvider(), false);
    }

    public KinesisFirehoseAnalyticsImplementation(string identityPool, Amazon.RegionEndpoint region, string deliveryStream, int batchSizeInBytes, TimeSpan batchSendInterval)
        : this(identityPool, region, deliveryStream, batchSizeInBytes, batchSendInterval, false)
    {
    }

    /// <summary>
    /// Builds the default pipeline. It uses a Firehose dispatcher for the delivery stream and two
    /// send triggers: queued bytes reaching batchSizeInBytes, or batchSendInterval elapsing. It
    /// adds a batcher capped at the same byte size and file-system persistence at its default
    /// location. Identity pool and stream name must be non-null; region is not checked.
    /// </summary>
    public KinesisFirehoseAnalyticsImplementation(string identityPool, Amazon.RegionEndpoint region, string deliveryStream, int batchSizeInBytes, TimeSpan batchSendInterval, bool shouldSendDispatchTime)
    {
        if (identityPool == null)
        {
            throw new ArgumentNullException("identityPool");
        }

        if (deliveryStream == null)
        {
            throw new ArgumentNullException("deliveryStream");
        }

        KinesisFirehoseEventDispatcher eventDispatcher = new KinesisFirehoseEventDispatcher();
        eventDispatcher.CognitoIdentityPool = identityPool;
        eventDispatcher.CognitoRegion = region;
        eventDispatcher.KinesisDeliveryStreamName = deliveryStream;

        TotalBytesEventSendBehaviour sizeBehaviour = new TotalBytesEventSendBehaviour();
        sizeBehaviour.BytesToSendThreshold = batchSizeInBytes;

        TimeIntervalEventSendBehaviour intervalBehaviour = new TimeIntervalEventSendBehaviour();
        intervalBehaviour.SendInterval = batchSendInterval;

        TotalBytesEventBatcher batcher = new TotalBytesEventBatcher();
        batcher.MaximumEventBatchSizeInBytes = batchSizeInBytes;

        this.setup(eventDispatcher, new List<IEventSendBehaviour>() { sizeBehaviour, intervalBehaviour }, batcher, new FileSystemEventPersistance(), new TimeProvider(), shouldSendDispatchTime);
    }

    /// <summary>
    /// The dispatcher, persistence and batcher must be non-null. sendBehaviors may be null, and
    /// timeProvider is not checked. A null or empty behaviour list makes ShouldSendEvents true on
    /// every call.
    /// </summary>
    private void setup(IEventDispatcher eventDispatcher, ICollection<IEventSendBehaviour> sendBehaviors, IEventBatcher eventBatcher, IEventPersistance eventPersistance, ITimeProvider timeProvider, bool shouldSendDispatchTime)
    {
        if (eventDispatcher == null)
        {
            throw new ArgumentNullException("eventDispatcher");
        }

        if (eventPersistance == null)
        {
            throw new ArgumentNullException("eventPersistance");
        }

        if (eventBatcher == null)
        {
            throw new ArgumentNullException("eventBatcher");
        }

        this.shouldSendDispatchTime = shouldSendDispatchTime;

        this.eventPersistance = eventPersistance;

        this.eventDispatcher = eventDispatcher;

        this.eventBatcher = eventBatcher;

        this.timeProvider = timeProvider;

        if (sendBehaviors != null)
        {
            // The collection is copied, so later changes to the caller's collection do not affect
            // sending.
            this.sendBehaviours = new List<IEventSendBehaviour>(sendBehaviors);
        }

        // Saved events are queued in file order before any event logged from now on.
        this.eventQueue = new Queue<string>(eventPersistance.Load());

        this.stats = new AnalyticsStats();
        this.stats.Events = this.eventQueue.Count;
        // Byte counts use UTF-8 length. For example, a queued event "{}" counts 2 bytes.
        this.stats.BytesQueued = this.eventQueue.Sum(s => Encoding.UTF8.GetByteCount(s));

        // Cleared right after loading so the same events are not loaded again at the next start.
        // Until the next save, these events exist only in memory.
        eventPersistance.Clear();
    }

    public AnalyticsStats stats
    {
        get;
        private set;
    }

    /// <summary>
    /// Only sets the flag. The batch goes out on the next SendEvents call, even if no send
    /// behaviour would trigger it.
    /// </summary>
    public void Flush()
    {
        this.ForceSend = true;
    }

    /// <summary>
    /// On pause, the queue is saved and emptied. On resume, saved events fill a new queue, events
    /// logged while paused (still in memory) are appended after them, and the store is cleared, so
    /// saved events stay first.
    /// </summary>
    public void Pause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            this.FlushEventsToPersistence();
        }
        else
        {
            var tempQueue = new Queue<string>(this.eventPersistance.Load());

            while (this.eventQueue.Count > 0)
            {
                var eventString = this.eventQueue.Dequeue();
                tempQueue.Enqueue(eventString);
            }

            this.eventQueue = tempQueue;

            this.eventPersistance.Clear();
        }
    }

    /// <summary>
    /// Saves only the queued events. A batch that is already being sent is not included.
    /// </summary>
    public void Destroy()
    {
        this.FlushEventsToPersistence(false);
    }

    /// <summary>
    /// Also saves outboundEvents, the batch taken for sending but not yet confirmed, ahead of the
    /// queue. Save skips it if it is null.
    /// </summary>
    public void Quit()
    {
        this.FlushEventsToPersistence(true);
    }

    private void FlushEventsToPersistence(bool includePendingEvents = false)
    {
        if (includePendingEvents)
        {
            this.eventPersistance.Save(this.outboundEvents, this.eventQueue);
        }
        else
        {
            this.eventPersistance.Save(this.eventQueue);
        }

        // The queue is replaced so events just saved are not saved again by a later flush. The
        // outbound batch and payload are left as they are.
        this.eventQueue = new Queue<string>();
    }

    /// <summary>
    /// eventName is ignored. Only the parameters are serialized, with null as an empty JSON object.
    /// Stats are refreshed only after a successful enqueue.
    /// </summary>
    public void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        var eventParams = parameters;
        if (eventParams == null)
        {
            eventParams = new Dictionary<string, object>();
        }

        try
        {
            var eventJson = Json.Serialize(eventParams);
            this.eventQueue.Enqueue(eventJson);
            this.RefreshQueueStats();
        }
        catch (Exception ex)
        {
            Logger.WarnCh(Channel, LogCode.ExceptionEncountered, "Failed to queue event", ex);
        }
    }

    private void RefreshQueueStats()
    {
        this.stats.Events = this.eventQueue.Count;
        // Walks the whole queue each time, so the cost grows with queue length.
        this.stats.BytesQueued = this.eventQueue.Sum(s => Encoding.UTF8.GetByteCount(s));
    }

    /// <summary>
    /// Stamps dispatch times by changing the given list in place, so outboundEvents ends up holding
    /// the stamped strings. Every event in one batch gets the same millisecond value.
    /// </summary>
    private byte[] CreatePayload(List<string> events)
    {
        if (shouldSendDispatchTime)
        {
            long currentTime = DateUtils.DateTimeToUnixMs(this.timeProvider.GetUtcNow());

            for (int i = 0; i < events.Count; ++i)
            {
                events[i] = DispatchTimes.SetAllDispatchTimes(events[i], currentTime.ToString());
            }
        }

        return this.encoder.Encode(events);
    }

    /// <summary>
    /// Only one send runs at a time. If an earlier batch failed, outboundPayload is still set,
    /// which makes ShouldSendEvents true. The same events are then sent again, re-stamped if
    /// dispatch times are on, instead of a new batch being taken.
    /// </summary>
    public void SendEvents()
    {
        if (!this.isSending)
        {
            this.isSending = this.ShouldSendEvents();

            if (this.isSending)
            {
                if (this.outboundPayload == null)
                {
                    this.outboundEvents = this.eventBatcher.DequeueEventBatch(this.eventQueue);
                    // ForceSend stays on only while events remain queued. A Flush therefore keeps
                    // sending batch after batch through the success callback chain, and the flag
                    // turns off once the queue is empty. Example: with three batches' worth
                    // queued, one Flush sends all three in a row.
                    this.ForceSend = this.ForceSend && this.eventQueue.Count > 0;
                    this.outboundPayload = this.CreatePayload(this.outboundEvents);
                }
                else
                {
                    if( this.shouldSendDispatchTime)
                    {
                        this.outboundPayload = this.CreatePayload(this.outboundEvents);
                    }
                }

                // An empty batch gives a null or empty payload. Nothing is dispatched, and the
                // sending flag is released.
                if (this.outboundPayload == null || this.outboundPayload.Length == 0)
                {
                    this.isSending = false;
                }
                else
                {
                    this.stats.Events += this.outboundEvents.Count;
                    // BytesSent counts every attempt, repeated sends included.
                    this.stats.BytesSent += this.outboundPayload.Length;
                    this.RefreshQueueStats();

                    this.eventDispatcher.Send(this.outboundPayload, delegate(bool success, Exception exception) {
                        this.isSending = false;
                        if (success)
                        {
                            this.outboundPayload = null;
                            this.outboundEvents = null;
                            this.stats.SendSuccesses++;
                            SendEvents();
                        }
                        else
                        {
                            this.stats.SendFailures++;
                        }
                    });

                    // Behaviours are notified as soon as the request is issued, not when its
                    // callback arrives.
                    if (this.sendBehaviours != null)
                    {
                        this.sendBehaviours.ForEach(delegate(IEventSendBehaviour obj) {
                            obj.NotifyOfSend();
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when a failed batch is waiting to be sent again, when there are no behaviours, when any
    /// behaviour accepts the current queue, or when ForceSend is set.
    /// </summary>
    private bool ShouldSendEvents()
    {
        return
        this.outboundPayload != null ||
        this.sendBehaviours == null ||
        this.sendBehaviours.Count == 0 ||
        this.sendBehaviours.Exists(delegate (IEventSendBehaviour obj) { 
            return obj.ShouldSend(this.eventQueue); 
        }) ||
        this.ForceSend;
    }

    /// <summary>
    /// Clears stats, queue and store. Any outbound batch and payload are left as they are.
    /// </summary>
    public void Purge()
    {
        this.stats.Reset();
        this.eventQueue.Clear();
        this.eventPersistance.Clear();
    }

    public bool ForceSend
    {
        get
        {
            return _forceSend;
        }
        set
        {
            _forceSend = value;
        }
    }

    private Queue<string> eventQueue = new Queue<string>();
    private KinesisEncoder encoder = new KinesisEncoder();

    private IEventDispatcher eventDispatcher;
    private IEventPersistance eventPersistance;
    private List<IEventSendBehaviour> sendBehaviours;
    private IEventBatcher eventBatcher;
    private ITimeProvider timeProvider;

    private byte[] outboundPayload;
    private List<string> outboundEvents;
    private bool isSending;
    private bool _forceSend;

    private bool shouldSendDispatchTime;
}
