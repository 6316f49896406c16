/*
 * Base for notification audit commands; subclasses supply an RpcType whose integer value becomes
 * RpcTypeCode for the base command.
 */
using raksha;
using com.torvinex.common.notification.commands;
using com.torvinex.rpc;

public abstract class AbstractNotificationsServiceAudit<ReqType> : AbstractAuditCommand<ReqType>
	where ReqType : ProtoItem, new() {

	protected AbstractNotificationsServiceAudit()
	{
	}

	public abstract RpcType RpcEnumType
	{
		get;
	}

	public override int RpcTypeCode
	{
		get { return (int)RpcEnumType; }
	}
}
