/*
 * Contract for a log sink: Init and Destroy bracket its use, and HandleLog receives an entry
 * together with its ring index.
 */
namespace com.torvinex.logger
{
    public interface ILogHandler
    {
        void Init();
        void Destroy();
        void HandleLog( int entryIndex, LogEntry entry);
    }
}
