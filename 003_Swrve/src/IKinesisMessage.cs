/// <summary>
/// A queued message whose payload can be read as bytes or as text, and which can be removed with
/// Delete.
/// </summary>
public interface IKinesisMessage {
  byte[] Payload { get; }
  string PayloadAsString { get; }
  void Delete();
}
