using System;
using System.Text;

/// <summary>
/// Collection of utilities for reading and writing our "event_dispatch_time" analytics payload
/// </summary>
public static class DispatchTimes
{
    const string dispatchLogChannel = "Analytics/Dispatch";

    /// <summary>
    /// Iteratively sets all "event_dispatch_time" on a payload - used for the dispatched_cached event
    /// </summary>
    /// <param name="eventToChange">Event to replace all timestamps on</param>
    /// <param name="dispatchTime">Timestamp - should be the current time for dispatching now</param>
    public static string SetAllDispatchTimes(string eventToChange, string dispatchTime)
    {
        var result = new StringBuilder();
        int nextReplaceIdx = 0;

        do
        {
            nextReplaceIdx = SetDispatchTime(result, eventToChange, nextReplaceIdx, dispatchTime);
        }
        while (nextReplaceIdx < eventToChange.Length && nextReplaceIdx > 0);

        return result.ToString();
    }

    static int SetDispatchTime(StringBuilder result, string eventToChange, int startReplacingIdx, string dispatchTime)
    {
        // Matches the mapped key and the flat "root:event_dispatch_time" of an event without a schema.
        string key = "event_dispatch_time\":";
        // The match is ordinal and exact, so "event_dispatch_time" : 1 (with spaces) is not found
        // and left as is.
        int dispatchTimeStartIdx = eventToChange.IndexOf(key, startReplacingIdx, StringComparison.Ordinal);

        // no more event_dispatch_time payloads to set.
        if (dispatchTimeStartIdx == -1)
        {
            result.Append(eventToChange.Substring(startReplacingIdx));
            return -1;
        }

        // skip past "event_dispatch_time":
        dispatchTimeStartIdx += key.Length;
        if ( dispatchTimeStartIdx >= eventToChange.Length) { return -1; }

        // either closing curly bracket or comma terminate our json payload - naively load it as string
        int dispatchTimeEndIdx = eventToChange.IndexOf(',', dispatchTimeStartIdx);
        int closingBracketIdx = eventToChange.IndexOf('}', dispatchTimeStartIdx);
        if (dispatchTimeEndIdx == -1 || (closingBracketIdx != -1 && closingBracketIdx < dispatchTimeEndIdx))
        {
            dispatchTimeEndIdx = closingBracketIdx;
            if (dispatchTimeEndIdx == -1) { return -1; }
        }

        // copy original payload that no longer needs to change to our output 
        string keyAndContentsFromOriginal = eventToChange.Substring(startReplacingIdx, dispatchTimeStartIdx - startReplacingIdx);
        // read the old dispatch time - ensure that it is parseable, to assert the payload is correctly formatted
        string oldDispatchTime = eventToChange.Substring(dispatchTimeStartIdx, dispatchTimeEndIdx - dispatchTimeStartIdx);
        long timeParsed;
        // Default integer parsing accepts surrounding whitespace and a sign, but rejects a quoted
        // value like "123".
        bool ok = long.TryParse(oldDispatchTime, out timeParsed);
        if (!ok)
        {
            Logger.ErrorCh(dispatchLogChannel, AnalyticsErrorCodes.Error, "original event dispatch time payload didn't parse as a long. please report this to a developer.", oldDispatchTime);
            result.Append(eventToChange.Substring(startReplacingIdx));
            return -1;
        }

        // write the event with the new dispatch time
        result.Append(keyAndContentsFromOriginal);
        // The new time is inserted verbatim and is not validated.
        result.Append(dispatchTime);
        Logger.DebugCh(dispatchLogChannel, "event dispatch time written", dispatchTime, "event:", result);

        // Resumes at the terminator so that the ',' or '}' is copied with the next chunk.
        return dispatchTimeEndIdx;
    }


}
