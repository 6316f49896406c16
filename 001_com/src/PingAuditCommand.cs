/*
 * Sends a ping audit request, RPC type code 1, with no request fields set.
 */
using com.torvinex.pangolin.commands;
using com.torvinex.rpc;

using com.torvinex.pangolin.config;

public class PingAuditCommand : AbstractAuditCommand<PingReq>
{

    public override int RpcTypeCode
    {
        get { return 1; }
    }

    protected override void PopulateRequest(PingReq request)
    {
    }


}
