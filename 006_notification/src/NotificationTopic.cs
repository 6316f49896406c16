/*
 * Holds one notification channel. Received and sent notifications are kept in timestamp order, any
 * id already seen is dropped, the history is trimmed oldest-first to MaxHistorySize, and each
 * shown notification goes to the handler registered for its exact runtime type. The topic also
 * builds TopicPoll requests and moves LastPoll forward so the next poll starts where the previous
 * one ended. NotificationManager feeds it polled and pushed results and carries Send to the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.common.notification.model;

public class NotificationTopic
{
    public string Id { get; private set; }
    /// <summary>
    /// There is one handler per exact type; lookup uses GetType, so subclasses do not reach a
    /// base-type handler.
    /// </summary>
    Dictionary<Type, Action<Object>> handlers = new Dictionary<Type, Action<Object>>();
    List<Notification> _inbound = new List<Notification>();
    public DateTime LastPoll { get; private set; }
    public DateTime LastSeen { get; private set; }
    public TimeSpan PollInterval { get; set; }
    public int MaxFetchSize { get; set; }
    public int MaxHistorySize { get; set; }

    public bool ShowImmediate { get; set; }

    internal NotificationManager Manager;
    public List<Notification> Notifications { get { return _inbound; } }

    public NotificationTopic(string id)
    {
        Id = id;
        // The first regular poll starts from when the topic was created.
        LastPoll = ServerTime.Now;
        ShowImmediate = true;
        MaxFetchSize = 50;
        MaxHistorySize = 100;
    }

    public void Register<T>(Action<T> callback) where T : Notification
    {
        var type = typeof(T);
        if (handlers.ContainsKey(type))
        {
            // Registering a second handler for the same type throws instead of replacing the
            // first.
            throw new ArgumentException("Handler already registered " + Id + " type " + type);
        }
        handlers[type] = (obj) => callback((T)obj);
    }

    /// <summary>
    /// With a 10-minute span this polls from now minus 10 minutes up to now, and it sets LastPoll
    /// to now as well, so the next regular poll starts after this window.
    /// </summary>
    internal TopicPoll FetchHistoryReq(TimeSpan historySpan, int maxHistorySize)
    {
        var until = ServerTime.Now;
        var from = until - historySpan;
        return Poll(from, until, false, maxHistorySize);
    }

    internal bool ShouldPoll()
    {
        // The comparison is strict, so at exactly PollInterval no poll is made yet.
        return ServerTime.Now - LastPoll > PollInterval;
    }

    internal TopicPoll PollReq()
    {
        return Poll(LastPoll, ServerTime.Now, true, MaxFetchSize);
    }

    TopicPoll Poll(DateTime from, DateTime until, bool includeOnline, int maxFetchSize)
    {
        LastPoll = until;
        return new TopicPoll()
        {
            from = from,
            until = until,
            includeOnline = includeOnline,
            topicId = Id,
            fetchSize = (uint) maxFetchSize
        };
    }

    public void Send(Notification notification)
    {
        // Only notifications without an id get a new id and timestamp; one that already has an id
        // keeps its timestamp.
        if (string.IsNullOrEmpty(notification.id))
        {
            notification.id = Guid.NewGuid().ToString("N");
            notification.timestamp = ServerTime.Now;
        }
        // Adding locally first records the id as seen, so a later copy with the same id from a
        // poll or a push is ignored.
        AddNotification(notification, ShowImmediate);
        if (Manager != null)
        {
            Manager.SendNotification(Id, notification);
        }
    }

    public T Pop<T>() where T : Notification
    {
        // Because the list is sorted, this removes the oldest match, and `is` also matches
        // subclasses of T; it returns null when there is none.
        var index = _inbound.FindIndex((notification) => notification is T);
        if (index >= 0)
        {
            var notification = _inbound [index];
            _inbound.RemoveAt(index);
            return (T)notification;
        }
        return null;
    }

    internal void AddNotifications(List<Notification> notifications, bool show = true)
    {
        // Sorts the caller's list in place so handlers fire from oldest to newest.
        sortByOldest(notifications);
        foreach (var newNotification in notifications)
        {
            AddNotification(newNotification, show);
        }
    }

    internal void AddNotification(Notification newNotification, bool show = true)
    {
        // Seen ids are never removed, so notifications that were purged from history cannot
        // return.
        if (_seenIds.Contains(newNotification.id))
        {
            return;
        }
        _seenIds.Add(newNotification.id);

        _inbound.Add(newNotification);

        // Purging runs before the handler, so a new notification older than all 100 kept ones is
        // removed at once but is still dispatched.
        PurgeHistory();

        if (show)
        {
            var handler = FindHandler(newNotification);
            if (handler != null)
            {
                handler(newNotification);
            }
        }
    }

    private Action<object> FindHandler(Notification notif)
    {
        Action<object> handler;
        if (handlers.TryGetValue(notif.GetType(), out handler))
        {
            return handler;
        }
        return null;
    }

    public void MarkSeen(DateTime lastSeen)
    {
        LastSeen = lastSeen;
    }

    HashSet<String> _seenIds = new HashSet<String>();

    private void PurgeHistory()
    {
        // With 103 items and MaxHistorySize 100, sorting puts the oldest first and the first 3 are
        // removed.
        sortByOldest(_inbound);
        if (_inbound.Count > MaxHistorySize)
        {
            var removeSize = _inbound.Count - MaxHistorySize;
            _inbound.RemoveRange(0, removeSize);
        }
    }

    public List<T> OfType<T>() where T : Notification
    {
        // Unlike Pop, this returns a copy and leaves the history unchanged.
        return this.Notifications.OfType<T>().ToList();
    }

    internal static void sortByOldest(List<Notification> notifications)
    {
        // List.Sort is not stable, so notifications with equal timestamps may swap places.
        notifications.Sort((notification, notification1) => notification.timestamp.CompareTo(notification1.timestamp));
    }
}
