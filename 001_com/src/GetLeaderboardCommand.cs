using System.Collections;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.network;

/// <summary>
/// Asks the game service for a page of the global top list (players by high score): count players
/// from offset, and with includeMyPosition the player's own place (1-based). Fetch sends it when
/// online and waits for the answer.
/// </summary>
public class GetLeaderboardCommand : AbstractGameServiceRpc<GetLeaderboardReq, GetLeaderboardResp>
{
    private readonly int offset;
    private readonly int count;
    private readonly bool includeMyPosition;

    public GetLeaderboardCommand(int offset, int count, bool includeMyPosition)
    {
        this.offset = offset;
        this.count = count;
        this.includeMyPosition = includeMyPosition;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.GetLeaderboard; }
    }

    public int? MyPosition { get; private set; }

    public LeagueRoomEntryTO[] Players { get; private set; }

    protected override void PopulateRequest(GetLeaderboardReq request)
    {
        request.offset = offset;
        request.count = count;
        request.includeMyPosition = includeMyPosition;
    }

    protected override void HandleResponse(GetLeaderboardResp response)
    {
        Players = response.Players;
        MyPosition = response.MyPosition > 0 ? (int)response.MyPosition : (int?)null;
    }

    public IEnumerator Fetch()
    {
        var network = App.Instance.Network;
        if (network.State != NetworkManager.NetworkState.Connected)
        {
            yield break;
        }
        network.ConnectionProvider.GameService.Queue(this);
        while (!NetworkUtil.IsFinished(this))
        {
            yield return null;
        }
    }
}
