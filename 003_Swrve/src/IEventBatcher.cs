/*
 * Takes a batch of serialized events off a queue and returns them as a list.
 */
using System.Collections.Generic;

public interface IEventBatcher {
  List<string> DequeueEventBatch(Queue<string> eventQueue);
}
