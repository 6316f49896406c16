using System.Collections.Generic;
using System.Text;

/// <summary>
/// Batch events by total size of event in bytes (UTF8)
/// </summary>
public class TotalBytesEventBatcher : IEventBatcher
{
    public TotalBytesEventBatcher()
    {
        // A negative maximum means no limit: one call drains the whole queue.
        MaximumEventBatchSizeInBytes = -1;
    }

    /// <summary>
    /// Gets or sets the maximum batch size in bytes.
    /// </summary>
    /// <value>
    /// The maximum size of the event batch in bytes.
    /// </value>
    public int MaximumEventBatchSizeInBytes
    {
        get;
        set;
    }
    /// <summary>
    /// Dequeues a batch of events from the eventQueue.
    /// </summary>
    /// <returns></returns>
    public List<string> DequeueEventBatch(Queue<string> eventQueue)
    {        
        List<string> eventBatch = new List<string>();        
        int currentEventBatchSizeInBytes = 0;

        if (eventQueue != null && eventQueue.Count > 0)
        {
            // Stops once the batch reaches the maximum, even if smaller events remain.
            while (eventQueue.Count > 0 && (MaximumEventBatchSizeInBytes < 0 || currentEventBatchSizeInBytes < MaximumEventBatchSizeInBytes))
            { 
                string eventString = eventQueue.Peek();

                if (eventString != null)
                {
                    // Sizes are in UTF8 bytes, so a non-ASCII character counts as more than one.
                    byte[] eventBytes = Encoding.UTF8.GetBytes(eventString);

                    //we want to send the event if its the first event in the batch(handle the case its just too big)
                    //or there is no batch size control, or the event will fit inside the batch size requested
                    if (currentEventBatchSizeInBytes == 0 || (MaximumEventBatchSizeInBytes < 0) || currentEventBatchSizeInBytes + eventBytes.Length <= MaximumEventBatchSizeInBytes)
                    {
                        //Dequeue the event. We don't do this outside of all our checks in case peek is not the same entry as dequeue. 
                        eventQueue.Dequeue();

                        // An oversized first event is still taken alone, so a batch can exceed the
                        // maximum by one event.
                        currentEventBatchSizeInBytes += eventBytes.Length;

                        eventBatch.Add(eventString);
                    }
                    else
                    {
                        // The event stays queued for the next batch; order is kept, no smaller
                        // event skips ahead.
                        break;
                    }
                }
                else
                { 
                    //the entry came back null, but not because there was nothing in the queue
                    //we need to remove it anyway
                    eventQueue.Dequeue();
                }
            }
        }

        // Empty when the queue is null or empty; null entries are dropped and never returned.
        return eventBatch;
    }
}
