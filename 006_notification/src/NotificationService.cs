/*
 * RPC service for notifications, registered under the name "notificationservice". Its hooks write
 * nothing into outgoing batch or request headers, and it accepts every batch and per-request
 * response header by returning true without reading any fields.
 */
using raksha;
using com.torvinex.common.notification.commands;
using com.torvinex.common.notification.model;

public class NotificationService : com.torvinex.rpc.AbstractRpcService<com.torvinex.common.notification.commands.BatchRequestHeader, com.torvinex.common.notification.commands.BatchResponseHeader, com.torvinex.common.notification.commands.RequestHeader, com.torvinex.common.notification.commands.ResponseHeader>
{
	public override string ServiceName
	{
		get
		{
			return "notificationservice";
		}
	}

	protected override void PopulateBatchRequestHeader(BatchRequestHeader header)
	{
	}

	/// <summary>
	/// Returning true accepts the batch header as it arrives.
	/// </summary>
	protected override bool ReceivedBatchResponseHeader(BatchResponseHeader header)
	{
		return true;
	}

	protected override void PopulatePreRequestHeader(RequestHeader header)
	{
	}

	protected override void PopulatePostRequestHeader(RequestHeader header)
	{
	}

	protected override bool ReceivedResponseHeader(ResponseHeader header)
	{
		return true;
	}
}
