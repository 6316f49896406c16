namespace com.torvinex.pangolin.commands
{
    /// <summary>The kinds of request of the game service.</summary>
    public enum RpcType
    {
        Ping = 1,
        Sync,
        UpdateProfileAudit,
        StartEvent,
        StartPurchase,
        StartEventMission,
        UpdateLeagueRoom,
        GetLeaderboard
    }
}
