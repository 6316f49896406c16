/*
 * Sends one poll request for a set of topic time ranges and hands the polled notifications to a
 * callback given by the caller. PopulateRequest puts the stored topics into the request.
 * HandleResponse passes each topic's notifications to the callback. ReceivedError passes an empty
 * list instead, so the callback runs on an error as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.common.notification.commands;
using com.torvinex.common.notification.model;

public class PollNotificationsCommand : AbstractNotificationsServiceRpc<PollReq, PollResp>
{
	private TopicPoll[] topicPolls;
	private Action<List<TopicNotifications>> callback;

	public PollNotificationsCommand(TopicPoll[] topicPolls, Action<List<TopicNotifications>> callback)
	{
		this.topicPolls = topicPolls;
		this.callback = callback;
	}

	protected override void PopulateRequest (PollReq req)
	{
		TorviNex.Logger.Logger.DebugCh("notifications", "polling notifications");

		foreach (var tp in this.topicPolls)
		{
			TorviNex.Logger.Logger.DebugCh("notifications", tp.topicId, "From", tp.from, "until", tp.until);
		}

		// The array from the constructor is sent as it is; the loop above only logs it.
		req.topics = topicPolls;
	}

	protected override void HandleResponse (PollResp resp)
	{
		foreach (var polledTopic in resp.notifications)
		{
			TorviNex.Logger.Logger.DebugCh("notifications", "polled notifications", polledTopic.topicId, polledTopic.notifications.Length);
		}
		// The callback gets a new list built from the response array.
		this.callback(resp.notifications.ToList());
	}

	/// <summary>A failed poll ends like one that brought nothing, so that later polls run.</summary>
	public override bool ReceivedError(com.torvinex.rpc.RpcError error)
	{
		this.callback(new List<TopicNotifications>());
		// The callback runs before the base error handling, and the base result is returned
		// unchanged.
		return base.ReceivedError(error);
	}

	public override RpcType RpcEnumType {
		get {
			return RpcType.Poll;
		}
	}

}
