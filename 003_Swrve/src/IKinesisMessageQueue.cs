public interface IKinesisMessageQueue {
  // some statistic tracking
  long Buffered { get; }
  long Persisted { get; }

  // this is the top message on the queue - 
  // does not remove on retrieval - need to call
  // DeleteOutbound below when processed
  IKinesisMessage Outbound { get; }

  void Add(string message);
  /// <summary>
  /// Call this only after Outbound has been processed, or that message is lost unsent.
  /// </summary>
  void DeleteOutbound();

  IKinesisMessage WriteMemoryToDisk();

  void Purge();
}
