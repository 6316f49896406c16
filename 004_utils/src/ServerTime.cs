/// <summary>
/// Routes current-time reads through a replaceable clock object, building a BasicServerTime on
/// first use if none was assigned, so Now and NowMs share one source.
/// </summary>
public static class ServerTime
{
    private static com.torvinex.servertime.IServerTime instance;
    public static com.torvinex.servertime.IServerTime Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new com.torvinex.servertime.BasicServerTime();
            }
            return instance;
        }
        set
        {
            // Assigning null makes the next read create a new BasicServerTime.
            instance = value;
        }
    }

    public static System.DateTime Now
    {
        get
        {
            return Instance.GetCurrentTime();
        }
    }

    public static long NowMs
    {
        get
        {
            return Instance.GetCurrentTimeLongMs();
        }
    }
}
