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

    /// <summary>A time left in its two largest units: "2d 5h", "3h 12m", "4m 59s", "40s".</summary>
    public static string CreateFriendlyTimeSpanString(TimeSpan timeSpan)
    {
        if (timeSpan.TotalDays >= 1) return string.Format("{0}d {1}h", (int)timeSpan.TotalDays, timeSpan.Hours);
        if (timeSpan.TotalHours >= 1) return string.Format("{0}h {1}m", (int)timeSpan.TotalHours, timeSpan.Minutes);
        if (timeSpan.TotalMinutes >= 1) return string.Format("{0}m {1}s", (int)timeSpan.TotalMinutes, timeSpan.Seconds);
        return string.Format("{0}s", Math.Max(0, (int)timeSpan.TotalSeconds));
    }
}
