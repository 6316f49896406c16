/// <summary>
/// Integer error codes: -1 for Unity errors, the rest numbered upward from 20000.
/// </summary>
public static class SharedErrorCodes
{
    public const int UNITY_ERROR = -1;
    public const int BASE_64_CONVERSION = 20000;
    public const int LOGGING_ERROR = 20001;
    public const int RAND_ERROR = 20002;
    public const int SIGNAL = 20003;
}
