/*
 * Batcher that returns every queued event as one batch, copied in queue order, and leaves the
 * queue empty.
 */
using System.Collections.Generic;

public class NoBatching : IEventBatcher
{
    public NoBatching()
    {
    }

    public List<string> DequeueEventBatch(Queue<string> eventQueue)
    {
        List<string> eventBatch = new List<string>(eventQueue);
        eventQueue.Clear();
        return eventBatch;
    }
}
