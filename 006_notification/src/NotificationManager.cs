/*
 * Coordinates notification topics: it keeps topics by id and a list of pending TopicPoll requests,
 * and sends those requests together in one PollNotificationsCommand through NotificationService.
 * Start picks the delivery path from configuration, either a PollLoop coroutine for polling or a
 * push-message handler for server push, and in both cases hooks Resubscribe to reconnects. Only
 * one poll batch is in flight at a time: PollAsync sets polling, and OnPollFinished clears it,
 * hands results to their topics and sends anything queued meanwhile. Enabled gates Start,
 * Subscribe, Queue and PollAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.common.notification.commands;
using com.torvinex.common.notification.model;
using com.torvinex.rpc;
using raksha;

public class NotificationManager
{
	public const string LOG_CH = "notifications";
	/// <summary>
	/// Keyed by topic id; AddTopic returns the existing entry for a duplicate id instead of
	/// replacing it.
	/// </summary>
	private Dictionary<string,NotificationTopic> topics = new Dictionary<string, NotificationTopic>();
	/// <summary>
	/// PollAsync adds at most one regular poll per topic, checked by topicId, but Queue adds
	/// history fetches without that check.
	/// </summary>
	private List<TopicPoll> queued = new List<TopicPoll>();
	internal string clide{ get; private set; }
	private NotificationService _notificationService;
	bool _enabled = true;

	public bool Enabled
	{
		get { return _enabled; }
		set
		{
			_enabled = value;
		}
	}

	private bool pollLoop;
	/// <summary>
	/// Counts loop starts, so an older PollLoop exits once a newer one increments it.
	/// </summary>
	private int pollLoops;
	/// <summary>
	/// True from sending a batch until OnPollFinished runs.
	/// </summary>
	private bool polling;
	private bool pollNextTick;
	private bool pollRequested;

	private NotificationConfiguration _config;
	private ICoroutineRunner _runner;

	public NotificationManager(ICoroutineRunner runner, NotificationConfiguration configuration, NotificationService notificationService)
	{
		_runner = runner;
		_config = configuration;
		_notificationService = notificationService;
	}

	public class ErrorCodes
	{
		public ErrorCodes()
		{
		}
	}

	/// <summary>
	/// For each topic this queues a history fetch covering the disconnected time, capped by that
	/// topic's MaxHistorySize, and re-subscribes in push mode. If lastConnectedTime was 30 seconds
	/// ago, each topic fetches the last 30 seconds.
	/// </summary>
	internal void Resubscribe(DateTime lastConnectedTime)
	{
		TimeSpan disconnectedTime = ServerTime.Now - lastConnectedTime;

		Logger.DebugCh(LOG_CH, "Resubscribing", topics.Count, "Topics With History", disconnectedTime);

		foreach (var topic in topics.Values)
		{
			Queue(topic.FetchHistoryReq(disconnectedTime, topic.MaxHistorySize));
			Subscribe(topic);
		}

		// All fetches queued above go out in one batch at the end of the frame.
		_runner.StartCoroutine(PollNextTick());
	}

	internal void RegisterForPushMessages()
	{
		Logger.DebugCh(LOG_CH, "Registered To Received server push messages");
		// Removing before adding keeps the handler attached only once when Start runs repeatedly.
		_notificationService.Parent.network.OnPushMessageReceived -= NetworkOnOnPushMessageReceived;
		_notificationService.Parent.network.OnPushMessageReceived += NetworkOnOnPushMessageReceived;
	}

	private void NetworkOnOnPushMessageReceived(com.torvinex.network.NetworkResponse networkResponse)
	{
		Logger.DebugCh(LOG_CH, "Received server push message. TokenId", networkResponse.header.tokenid);
		TopicNotifications pushNotification = ProtoItem.FromBytes<TopicNotifications>(networkResponse.payload);
		// Pushes for topics that were never added are logged and dropped.
		if (!topics.ContainsKey(pushNotification.topicId))
		{
			Logger.DebugCh(LOG_CH, "Got push message when not registered to any topic", pushNotification.topicId);
			return;
		}
		NotificationTopic topic = topics[pushNotification.topicId];
		topic.AddNotifications(pushNotification.notifications.ToList(), true);
	}

	internal void SendNotification(string topicId, Notification notification)
	{
		_notificationService.Queue(new SendNotificationCommand(topicId, notification));
	}

	public NotificationTopic AddTopic(string topicId)
	{
		// A zero span fetches no history, so the topic only subscribes.
		return AddTopic(topicId, TimeSpan.Zero, 0);
	}

	public NotificationTopic AddTopic(string topicId, TimeSpan historySpan, int maxHistorySize = 50)
	{
		if (topics.ContainsKey(topicId))
		{
			Logger.WarnCh(LOG_CH, "already subscribed", topicId);
			return topics[topicId];
		}
			
		var topic = new NotificationTopic(topicId);
		topic.Manager = this;
		topic.PollInterval = _config.PollInterval;

		topics.Add(topic.Id, topic);
		Subscribe(topic);

		Logger.DebugCh(LOG_CH, "added topic", topic.Id);

		// When disabled, Queue discards this fetch with a warning, but the topic is still added.
		if (historySpan.TotalMilliseconds > 0)
		{
			Queue(topic.FetchHistoryReq(historySpan, maxHistorySize));
			_runner.StartCoroutine(PollNextTick());
		}
		return topic;
	}

	internal void Subscribe(NotificationTopic topic)
	{
		// Subscription is only sent in ServerPush mode; in Polling mode the topic is reached
		// through regular polls.
		if (_config.Mode == NotificationConfiguration.NotificationMode.ServerPush && Enabled)
		{
			_notificationService.Queue(new SubscribeCommand(topic.Id));
		}
	}

	internal void Queue(TopicPoll topicPoll)
	{
		// A poll made while disabled is discarded, not kept for later.
		if (!Enabled)
		{
			Logger.WarnCh(LOG_CH, "notifications disabled");
			return;
		}
		queued.Add(topicPoll);
	}

	public void Start()
	{
		if (!Enabled)
		{
			Logger.WarnCh(LOG_CH, "notifications disabled");
			return;
		}
		if (_config.Mode == NotificationConfiguration.NotificationMode.Polling)
		{
			_runner.StartCoroutine(PollLoop());
		}
		else
		{
			RegisterForPushMessages();
		}
		// The same remove-then-add step keeps Resubscribe from being attached twice.
		_notificationService.Parent.network.OnNetworkConnectedAfterRetry -= Resubscribe;
		_notificationService.Parent.network.OnNetworkConnectedAfterRetry += Resubscribe;
		Logger.DebugCh(LOG_CH, "notifications started");
	}

	internal System.Collections.IEnumerator PollLoop()
	{
		// Calling Stop and then Start again works because pollLoop is false again and the
		// generation check retires any older loop.
		if (Enabled && _config.Mode == NotificationConfiguration.NotificationMode.Polling && !pollLoop)
		{
			pollLoop = true;
			int loop = ++pollLoops;
			while (pollLoop && loop == pollLoops)
			{
				PollAsync();
				// Between passes the coroutine waits PollInterval, so it depends on the runner to
				// keep it going.
				yield return new UnityEngine.WaitForSeconds((float) _config.PollInterval.TotalSeconds);
			}
		}
	}

	public void Stop()
	{
		// The loop only sees this when it next wakes, and a batch already sent still completes.
		pollLoop = false;
		Logger.WarnCh(LOG_CH, "notifications stopped");
	}

	internal System.Collections.IEnumerator PollNextTick()
	{
		// Waiting until the end of the frame lets several Queue calls from the same frame join one
		// batch.
		yield return new UnityEngine.WaitForEndOfFrame();
		PollAsync();
	}

	internal void PollAsync()
	{
		if (!Enabled)
		{
			return;
		}

		// An overlapping call is skipped, and its queued items wait for OnPollFinished.
		if (polling)
		{
			Logger.DebugCh(LOG_CH, "Already polling. skipping");
			return;
		}

		if (_config.Mode == NotificationConfiguration.NotificationMode.Polling)
		{
			foreach (var topic in topics.Values)
			{
				// ShouldPoll is true once more than PollInterval has passed since LastPoll, and
				// PollReq moves LastPoll forward.
				var existing = queued.Exists(poll => poll.topicId == topic.Id);
				if (!existing && topic.ShouldPoll())
				{
					queued.Add(topic.PollReq());
				}
			}
		}

		if (queued.Count > 0)
		{
			polling = true;
			// Sending a copy and then clearing the list means polls queued during the request go
			// into the next batch.
			_notificationService.Queue(new PollNotificationsCommand(queued.ToArray(), OnPollFinished));
			queued.Clear();
		}
	}

	private void OnPollFinished(List<TopicNotifications> topicNotifications)
	{
		// Cleared first so that the follow-up PollAsync below is not skipped.
		polling = false;
		foreach (var polledTopic in topicNotifications)
		{
			NotificationTopic notificationTopic;
			if (topics.TryGetValue(polledTopic.topicId, out notificationTopic))
			{
				notificationTopic.AddNotifications(polledTopic.notifications.ToList());
			}
			else
			{
				Logger.DebugCh(LOG_CH, "Received topic notifications but no topic registered", polledTopic.topicId);
			}
		}

		// This sends only polls queued while the request was in flight; regular polls wait for the
		// loop.
		if (queued.Count > 0)
		{
			PollAsync();
		}
	}
}
