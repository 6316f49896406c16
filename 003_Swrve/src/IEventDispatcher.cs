/*
 * Sends a byte payload and reports success, plus any exception, through a callback.
 */
using System;

public interface IEventDispatcher {
  void Send(byte[] payload, Action<bool, Exception> callback);
}
