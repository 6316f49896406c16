using System;

public static class DateUtils
{
    /// <summary>
    /// Milliseconds since 1970-01-01 UTC; a local time is converted to UTC first. DateTime.MaxValue gives
    /// 253402300799999.
    /// </summary>
    public static long DateTimeToUnixMs(DateTime dateTime)
    {
        if (dateTime.Kind == DateTimeKind.Local) dateTime = dateTime.ToUniversalTime();
        return (dateTime.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerMillisecond;
    }
}
