/*
 * Declares four model enums; StoreType and LeaderboardType have no members.
 */
namespace com.torvinex.pangolin.model
{
    public enum StoreType { }

    public enum LeaderboardType { }

    public enum Platform { NA }

    public enum EventStateType { Inactive }
}
