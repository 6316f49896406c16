/*
 * RPC service for alliances, named "allianceservice". Creating one registers every alliance
 * request type with its RpcType. Its batch and per-request headers carry no data: the populate
 * hooks do nothing, and the hooks for received headers return true for any header.
 */
using com.torvinex.alliances.headers;
using com.torvinex.rpc;

namespace com.torvinex.alliances.service
{
	public class AllianceService : AbstractRpcService<BatchRequestHeader, BatchResponseHeader, RequestHeader, ResponseHeader>
	{
        public AllianceService()
        {
            AllianceServiceRpcTypeRegistry.RegisterForService();
        }

		public override string ServiceName
		{
			get { return "allianceservice"; }
		}

		protected override void PopulateBatchRequestHeader (BatchRequestHeader header)
		{
		}

		protected override bool ReceivedBatchResponseHeader(BatchResponseHeader header)
		{
			return true;
		}

		protected override void PopulatePreRequestHeader (RequestHeader header, IAuditCommand cmd)
		{
		}

		protected override void PopulatePostRequestHeader (RequestHeader header, IAuditCommand cmd)
		{
		}

		protected override bool ReceivedResponseHeader(ResponseHeader header)
		{
			return true;
		}
	}
}
