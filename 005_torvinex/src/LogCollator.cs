/*
 * Builds a text report from console entries and appends it after a caller's message. GetFullLog
 * walks the list from newest to oldest. It prepends each formatted line, so FULL LOG ends up in
 * chronological order, and it sorts entries into error, warning and comms lists. AppendToStart
 * then prepends each list as a section, giving the order ERRORS, WARNINGS, COMMS TIMELINE, FULL
 * LOG. Times are wrapped in <b> tags.
 */
using System.Collections.Generic;
using System.Text;

public static class LogCollator
{
    public static string Collate(string messageStr, List<IConsoleLog> logs, string commsLogChannel)
    {
        if (string.IsNullOrEmpty(messageStr))
        {
            messageStr = string.Empty;
        }

        // forLogstash is passed as true, so the FULL LOG section is capped.
        messageStr += "\n\n\n" + GetFullLog(logs, commsLogChannel, true);

        return messageStr;
    }

    private static string GetFullLog(List<IConsoleLog> logs, string commsLogChannel, bool forLogstash = false)
    {
        StringBuilder fullLog = new StringBuilder();
        List<IConsoleLog> errors = new List<IConsoleLog>();
        List<IConsoleLog> warnings = new List<IConsoleLog>();
        List<IConsoleLog> commsLogs = new List<IConsoleLog>();

        fullLog.Append("FULL LOG:\n\n");

        int numLogsAdded = 0;

        for (int i = logs.Count - 1; i >= 0; i--)
        {
            IConsoleLog log = logs[i];

            numLogsAdded++;

            // With forLogstash set, only the 199 newest entries reach FULL LOG, because
            // numLogsAdded is already 200 on the 200th one. The section lists still receive every
            // entry.
            if (numLogsAdded < 200 || !forLogstash)
            {
                fullLog.Insert(0, DefaultFormatter(log));
            }

            if (log.GetLevel() == ConsoleLevel.Error || log.GetLevel() == ConsoleLevel.Fatal)
            {
                errors.Add(log);
            }

            if (log.GetLevel() == ConsoleLevel.Warn)
            {
                warnings.Add(log);
            }

            // The comms timeline takes entries on the given channel plus Error entries, but not
            // Fatal ones.
            if (log.GetChannel() == commsLogChannel || log.GetLevel() == ConsoleLevel.Error)
            {
                commsLogs.Add(log);
            }
        }

        // Each call inserts at position 0, so the last call ends up first and ERRORS heads the
        // report.
        AppendToStart(fullLog, "COMMS TIMELINE", commsLogs, false);
        AppendToStart(fullLog, "WARNINGS", warnings, false);
        AppendToStart(fullLog, "ERRORS", errors);

        return fullLog.ToString();
    }

    private static void AppendToStart(StringBuilder str, string title, List<IConsoleLog> logs, bool stackTraces = true)
    {
        if (logs.Count > 0)
        {

            HashSet<string> addedLogs = new HashSet<string>();
            StringBuilder tempStringBuilder = new StringBuilder();

            tempStringBuilder.Append(title + ": " + "\n");

            foreach (IConsoleLog log in logs)
            {
                // The lists were filled newest first, so entries within a section also run newest
                // first, and a repeated message keeps only its newest occurrence.
                if (!addedLogs.Contains(log.GetMessage()))
                {
                    addedLogs.Add(log.GetMessage());

                    // "hh" is a 12-hour clock with no AM/PM marker, so 14:03 prints as 02:03.
                    tempStringBuilder.Append("<b>" + log.GetTime().ToString("hh:mm:ss.fff") + "</b> " + log.GetMessage() + "\n");

                    // stackTraces is true only for the ERRORS section.
                    if (log.GetStackTrace() != null && stackTraces)
                    {
                        tempStringBuilder.Append(log.GetStackTrace() + "\n");
                    }
                }
            }

            tempStringBuilder.Append("\n\n\n");

            str.Insert(0, tempStringBuilder.ToString());
        }
    }

    private static string DefaultFormatter(IConsoleLog log)
    {
        return "<b>" + log.GetTime().ToString("hh:mm:ss.fff") + "</b>" + " - " + log.GetChannel() + " " + log.GetLevel() + " " + log.GetMessage() + "\n";
    }
}
