namespace com.torvinex.servertime
{
    /// <summary>
    /// A source of the current time, in UTC, as the server sees it.
    /// </summary>
    public interface IServerTime
    {
        System.DateTime GetCurrentTime();

        long GetCurrentTimeLongMs();
    }
}
