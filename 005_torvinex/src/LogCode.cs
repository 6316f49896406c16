/// <summary>
/// What a log line reports, for lines that carry no numeric error code.
/// </summary>
public enum LogCode
{
    ExceptionEncountered
}
