/*
 * Five levels, numbered Debug = 0 through Error = 4, which handlers and the collator switch on.
 */
namespace com.torvinex.logger
{
    public enum LogLevel
    {
        Debug,
        Info,
        Log,
        Warn,
        Error
    }
}
