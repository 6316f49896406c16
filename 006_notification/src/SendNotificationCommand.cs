/*
 * Sends one notification to a topic through the audited notification base class. The constructor
 * keeps the topic id and the notification, and PopulateRequest copies both into the request.
 */
using com.torvinex.common.notification.commands;
using com.torvinex.common.notification.model;

public class SendNotificationCommand : AbstractNotificationsServiceAudit<SendNotification>
{

	private Notification notification;
	private string topicId;

	public SendNotificationCommand (string topicId, Notification notification)
	{
		this.notification = notification;
		this.topicId = topicId;
	}

	protected override void PopulateRequest (SendNotification request)
	{
		// Reading notification.id here means a null notification fails before the request is
		// filled.
		TorviNex.Logger.Logger.DebugCh("notifications", "sending notification", topicId, notification.id);
		request.notification = notification;
		request.topicId = topicId;
	}

	public override RpcType RpcEnumType {
		get {
			return RpcType.SendNotification;
		}
	}

}
