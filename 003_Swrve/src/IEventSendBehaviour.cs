/*
 * Decides from the queued events whether to send now, and is told when a send happens.
 */
using System.Collections.Generic;

public interface IEventSendBehaviour {
  bool ShouldSend(Queue<string> eventQueue);
  void NotifyOfSend();
}
