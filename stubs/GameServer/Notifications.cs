// Stand-in for the game server's notification service ("notificationservice"): a plain replacement,
// not a rebuild. It answers the client's own notification requests (com.torvinex.common.notification)
// from what it keeps in memory: the topics by id, each with its notifications in order of time, and
// the topics each logged-in player subscribed to (or unsubscribed from; the ticket's player, not the
// request's clide). Every notification it stores without an id gets a fresh id ("n-N") and the
// server's time (milliseconds since RakshaConstants.Epoch, the Unix epoch, as the client's
// Notification.timestamp reads it); one sent with an id keeps it and its time. A poll answers, per topic, the notifications after its from and
// not after its until, oldest first, at most its fetch size (the oldest ones). A sent notification,
// and each one the alliance service puts on an alliance's topic (the topic id is the alliance's id),
// is stored and pushed: a frame with token 0 whose payload is a TopicNotifications holding that one
// notification, written on the connection each subscribed player last used with a valid ticket.
// Pushes are queued while the request is handled under the server's gate and written after it is
// released, under the connection's write lock (the same lock its own answers are written under).
// Left out: includeOnline (all stored notifications are answered), dropping old notifications, and
// unsubscribing when a connection closes (subscriptions stay with the player).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.common.notification.commands;
using com.torvinex.common.notification.model;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc;
using raksha;
using NotificationRpcType = com.torvinex.common.notification.commands.RpcType;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A client's connection: its stream, the lock its frames are written under, and the pushes waiting for it.</summary>
        private class Connection
        {
            public readonly Stream Stream;
            public readonly object WriteLock = new object();
            public readonly ConcurrentQueue<byte[]> Pushes = new ConcurrentQueue<byte[]>();

            public Connection(Stream stream)
            {
                Stream = stream;
            }

            /// <summary>Writes one frame, never in the middle of another written to the same client.</summary>
            public void Write(ServerClientMessageHeader header, byte[] payload)
            {
                lock (WriteLock)
                {
                    SocketNetwork.WriteFrame(Stream, header, payload);
                }
            }

            /// <summary>Writes the pushes queued so far, in the order they were queued; a closed connection drops them.</summary>
            public void FlushPushes()
            {
                lock (WriteLock)
                {
                    byte[] payload;
                    while (Pushes.TryDequeue(out payload))
                    {
                        try
                        {
                            SocketNetwork.WriteFrame(Stream, new ServerClientMessageHeader { tokenid = 0 }, payload);
                        }
                        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                        {
                        }
                    }
                }
            }
        }

        private readonly Dictionary<string, List<Notification>> topics = new Dictionary<string, List<Notification>>();
        private readonly Dictionary<string, HashSet<string>> subscriptions = new Dictionary<string, HashSet<string>>();
        private readonly Dictionary<string, Connection> connectionOfPlayer = new Dictionary<string, Connection>();
        private readonly HashSet<Connection> pushTargets = new HashSet<Connection>();
        private int nextNotification;

        /// <summary>The player's messages arrive on this connection now: pushes for them go there.</summary>
        private void RememberConnection(string clide, Connection connection)
        {
            connectionOfPlayer[clide] = connection;
        }

        /// <summary>The connection closed: no more pushes go to it.</summary>
        private void ForgetConnection(Connection connection)
        {
            foreach (var clide in connectionOfPlayer.Where(p => p.Value == connection).Select(p => p.Key).ToList())
            {
                connectionOfPlayer.Remove(clide);
            }
        }

        /// <summary>The connections with pushes queued since the last call (taken under the gate, flushed after it).</summary>
        private List<Connection> TakePushTargets()
        {
            var targets = pushTargets.ToList();
            pushTargets.Clear();
            return targets;
        }

        private BatchResponse HandleNotifications(string clide, BatchRequest batch)
        {
            return AnswerBatch(batch, request => HandleNotificationRequest(clide, (NotificationRpcType)request.rpcType, request.body), "cannot handle notification request type ",
                new ResponseHeader().ToBytes(), new BatchResponseHeader().ToBytes());
        }

        private ProtoItem HandleNotificationRequest(string clide, NotificationRpcType type, byte[] body)
        {
            switch (type)
            {
                case NotificationRpcType.Subscribe:
                    var subscribe = ProtoItem.FromBytes<Subscribe>(body);
                    SubscribedTopics(clide).Add(subscribe.topicId);
                    log.WriteLine("[server] " + clide + " subscribed to " + subscribe.topicId);
                    return new ProtoItem();
                case NotificationRpcType.Unsubscribe:
                    var unsubscribe = ProtoItem.FromBytes<Unsubscribe>(body);
                    SubscribedTopics(clide).Remove(unsubscribe.topicId);
                    log.WriteLine("[server] " + clide + " unsubscribed from " + unsubscribe.topicId);
                    return new ProtoItem();
                case NotificationRpcType.Poll:
                    // A poll that asks for no notification at all is refused.
                    var polls = ProtoItem.FromBytes<PollReq>(body).topics;
                    return polls.Any(p => p.fetchSize == 0) ? null : new PollResp { notifications = polls.Select(Poll).ToArray() };
                case NotificationRpcType.SendNotification:
                    string topicId;
                    var notification = ReadSentNotification(body, out topicId);
                    if (notification == null) return null;
                    Notify(topicId, notification);
                    return new ProtoItem();
                default:
                    return null;
            }
        }

        private HashSet<string> SubscribedTopics(string clide)
        {
            HashSet<string> topicIds;
            if (!subscriptions.TryGetValue(clide, out topicIds))
            {
                topicIds = new HashSet<string>();
                subscriptions[clide] = topicIds;
            }
            return topicIds;
        }

        /// <summary>
        /// A SendNotification's topic and notification, the notification as its own subtype: the message
        /// class reads it as a plain Notification, which would drop the subtype's fields.
        /// </summary>
        private static Notification ReadSentNotification(byte[] body, out string topicId)
        {
            topicId = string.Empty;
            Notification notification = null;
            var input = new ProtoInput(body, null);
            int key;
            while ((key = input.ReadFieldHeader()) != 0)
            {
                if (key == 1) topicId = input.ReadString();
                else if (key == 2) notification = Notification.ReadAndCreate(input);
                else input.Skip();
            }
            return notification;
        }

        /// <summary>The topic's notifications after from and not after until, oldest first, at most the fetch size (the oldest).</summary>
        private TopicNotifications Poll(TopicPoll poll)
        {
            List<Notification> stored;
            var found = topics.TryGetValue(poll.topicId, out stored)
                ? stored.Where(n => n.timestampMsecs > poll.fromMsecs && n.timestampMsecs <= poll.untilMsecs).ToList()
                : new List<Notification>();
            var answered = found.Take((int)Math.Min(poll.fetchSize, int.MaxValue)).ToArray();
            return new TopicNotifications
            {
                topicId = poll.topicId,
                fromMsecs = poll.fromMsecs,
                // Cut short by the fetch size, the answer covers up to its newest notification.
                untilMsecs = answered.Length < found.Count && answered.Length > 0 ? answered[answered.Length - 1].timestampMsecs : poll.untilMsecs,
                notifications = answered
            };
        }

        /// <summary>
        /// Stores a copy of the notification on its topic, with a fresh id and the server's time unless the
        /// sender gave it an id (then its copy comes back as the same notification), and pushes it to the
        /// topic's subscribers.
        /// </summary>
        private void Notify(string topicId, Notification notification)
        {
            var stored = (Notification)notification.DeepCopy();
            if (string.IsNullOrEmpty(stored.id))
            {
                stored.id = "n-" + (++nextNotification);
                stored.timestamp = DateTime.UtcNow;
            }
            List<Notification> list;
            if (!topics.TryGetValue(topicId, out list))
            {
                list = new List<Notification>();
                topics[topicId] = list;
            }
            // Kept in order of time even if the clock steps back: after every notification not newer.
            int index = list.Count;
            while (index > 0 && list[index - 1].timestampMsecs > stored.timestampMsecs) index--;
            list.Insert(index, stored);
            log.WriteLine("[server] notification " + stored.GetType().Name + " on " + topicId);
            Push(topicId, stored);
        }

        /// <summary>Queues the notification for every connected player subscribed to the topic.</summary>
        private void Push(string topicId, Notification notification)
        {
            byte[] payload = null;
            foreach (var subscriber in subscriptions.Where(s => s.Value.Contains(topicId)).Select(s => s.Key))
            {
                Connection connection;
                if (!connectionOfPlayer.TryGetValue(subscriber, out connection)) continue;
                payload = payload ?? new TopicNotifications { topicId = topicId, notifications = new[] { notification } }.ToBytes();
                connection.Pushes.Enqueue(payload);
                pushTargets.Add(connection);
                log.WriteLine("[server] pushed " + notification.GetType().Name + " on " + topicId + " to " + subscriber);
            }
        }
    }
}
