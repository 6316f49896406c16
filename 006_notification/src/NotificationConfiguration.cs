/*
 * Settings choosing polling or server-push delivery, with a five-second poll interval.
 */
using System;

public class NotificationConfiguration
{
	public enum NotificationMode
	{
		Polling,
		ServerPush
	}

	public NotificationMode Mode;
	public TimeSpan PollInterval = TimeSpan.FromSeconds(5);
}
