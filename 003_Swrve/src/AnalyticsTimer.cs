/*
 * Times named operations and reports each as an analytics event. Start stores the current local
 * time under a name, replacing any earlier start. End reports the whole seconds since then through
 * Analytics.TrackEvent and removes the entry. Cancel removes it without reporting. One static
 * dictionary is shared by every caller.
 */
using System;
using System.Collections.Generic;


public class AnalyticsTimer
{
    static Dictionary<string, DateTime> timers = new Dictionary<string, DateTime>();

    public AnalyticsTimer()
    {
    }

    public static void Start(string timerName)
    {
        timers[timerName] = System.DateTime.Now;
    }

    public static void End(string timerName)
    {
        // Ending a name that was never started, or was already ended or cancelled, sends nothing.
        if (timers.ContainsKey(timerName))
        {
            System.DateTime startTime = timers[timerName];
            System.TimeSpan difference = System.DateTime.Now - startTime;

            // The cast truncates, so 2.9 seconds is reported as the string "2".
            int seconds = (int)difference.TotalSeconds;

            Analytics.TrackEvent(timerName, new Dictionary<string, object>{
                {"timing_seconds", seconds.ToString()}
            });

            timers.Remove(timerName);
        }

    }

    public static void Cancel(string timerName)
    {
        if (timers.ContainsKey(timerName))
        {
            timers.Remove(timerName);
        }
    }
}
