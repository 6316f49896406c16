namespace com.torvinex.servertime
{
    /// <summary>
    /// The device clock in UTC, used while no server clock is known.
    /// </summary>
    public class BasicServerTime : IServerTime
    {
        public System.DateTime GetCurrentTime()
        {
            return System.DateTime.UtcNow;
        }

        public long GetCurrentTimeLongMs()
        {
            return DateUtils.DateTimeToUnixMs(GetCurrentTime());
        }
    }
}
