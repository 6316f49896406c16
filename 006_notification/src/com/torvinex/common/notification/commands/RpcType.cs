/*
 * Lists the notification service RPCs; each command returns one from RpcEnumType.
 */
namespace com.torvinex.common.notification.commands
{
	public enum RpcType
	{
		NA,
		Poll,
		SendNotification,
		Subscribe,
		Unsubscribe
	}
}
