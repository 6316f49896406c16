/*
 * Writes RPC traffic to the "rpc" log channel: one line per executed command, and one per flushed
 * batch listing each request's id and type. Type codes are turned into enum names, and the enum is
 * chosen by the kind of service.
 */
using com.torvinex.network.proto;
using com.torvinex.pangolin.commands;
using com.torvinex.rpc;
using System;
using System.Text;
using raksha;

namespace Network
{
    public class NetworkLogger : INetworkLogger
	{
		/// <summary>
		/// One builder is shared by all instances and calls; LogFlushingBatch clears it before each
		/// use.
		/// </summary>
		private static StringBuilder sb = new StringBuilder();

		#region impl INetworkLogger
		public virtual void LogExecCmd(IRpcService service, IAuditCommand cmd, Request req, ProtoItem header, ProtoItem body)
		{
			Logger.InfoCh(
				"rpc", "Exec", service.GetType().Name,
				"command", cmd.GetType().Name, "id", req.id, "type", GetRpcTypeString(service, cmd.RpcTypeCode),
				"header length", req.header.Length, "body length", req.body.Length);
		}

		public virtual void LogFlushingBatch(IRpcService service, ClientServerMessageHeader header, BatchRequest batch)
		{
			Request[] reqs = batch.requests;
			sb.Length = 0;

			// Example: two requests give "id 1 type X, id 2 type Y".
			for (int i = 0; i < reqs.Length; i++)
			{
				if (i > 0) sb.Append(", ");
				sb.Append("id ");
				sb.Append(reqs[i].id);
				sb.Append(" type ");
				sb.Append(GetRpcTypeString(service, reqs[i].rpcType));
			}

			Logger.InfoCh("rpc", "Flushing", service.GetType().Name, "batch", batch.id, "reqs:", sb.ToString());
		}
		#endregion

		/// <summary>
		/// Codes are named by the service's own RpcType; codes missing from it are logged as the bare
		/// number, e.g. "42".
		/// </summary>
		private static string GetRpcTypeString(IRpcService service, int rpcTypeInt) {
			string rpcType;
			// Alliance and notification services have their own RpcType enums; any other service
			// uses the default one.
			Type names = service is com.torvinex.alliances.service.AllianceService ? typeof(com.torvinex.alliances.headers.RpcType)
				: service is NotificationService ? typeof(com.torvinex.common.notification.commands.RpcType) : typeof(RpcType);
			if (Enum.IsDefined(names, rpcTypeInt)) {
				rpcType = Enum.GetName(names, rpcTypeInt);
			} else {
				rpcType = rpcTypeInt.ToString();
			}
			return rpcType;
		}

	}
}
