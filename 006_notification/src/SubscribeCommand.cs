/*
 * Audit command that asks the service to subscribe to one topic. The request carries the topic id
 * and the Clide value from Authentication, and building it throws when Authentication or its Clide
 * is missing.
 */
using System;
using raksha;
using com.torvinex.common.notification.commands;
using com.torvinex.common.notification.model;

public class SubscribeCommand : AbstractNotificationsServiceAudit<Subscribe>
{
	private string topicId;

	public SubscribeCommand(string topicId)
	{
		this.topicId = topicId;
	}

	public override RpcType RpcEnumType
	{
		get
		{
			return RpcType.Subscribe;
		}
	}

	protected override void PopulateRequest(Subscribe request)
	{
		if (Service.Parent.Authentication == null || System.String.IsNullOrEmpty(Service.Parent.Authentication.Clide))
		{
			throw new ArgumentException("Authenticate first before subscribing to a topic");
		}
		request.clide = Service.Parent.Authentication.Clide;
		request.topicId = this.topicId;
	}
}
