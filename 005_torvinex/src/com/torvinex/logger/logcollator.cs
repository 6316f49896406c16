/*
 * Builds plain-text reports from a LogRing, by default Logger.Ring. Collate writes an optional
 * header message, then the latest entries, then every Error entry, then every Warn entry, and
 * optionally every entry of one channel, each section in ascending index order.
 * CollateCountedMessages instead walks back from the newest entry, keeps up to a per-level count
 * set by CollaterConfig, and prints the kept entries oldest first, with a gap marker wherever kept
 * indices are not consecutive. A thread-static list holds the kept indices as scratch and is
 * emptied at the end of each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace com.torvinex.logger
{
    public static class LogCollator
    {
        public const string DefaultGapString = "...";

        /// <summary>
        /// Each thread gets its own list, which starts out null on every thread, so it is created
        /// lazily in CollateCountedMessages rather than by an initializer.
        /// </summary>
        [ThreadStatic]
        static List<int> tempUsedIndices;

        /// <summary>
        /// A null or empty calloutLogChannel skips the channel timeline section, and a null or
        /// empty messageStr skips the header.
        /// </summary>
        public static string Collate( string messageStr, string calloutLogChannel = null)
        {
            var logString = new StringBuilder();

            if( !string.IsNullOrEmpty( messageStr))
            {
                logString.AppendLine( messageStr);
                logString.AppendLine();
            }

            logString.AppendLine( "FULL LOG:\n");
            // CollateLatestMessagesTo starts at latest minus this count, so up to 201 entries are
            // written: with latest 500 and earliest 0 it writes indices 300 through 500.
            var collatedLines = 200;
            CollateLatestMessagesTo( logString, collatedLines);

            // The latest index is read once, so the error, warning and channel sections all stop
            // at the same bound even if entries are added while the report is built.
            var internalLogIndex = Logger.Ring.GetLatestIndex();

            // Log at the end, to make findings things easier
            logString.AppendLine( "\n\nERRORS:\n");
            // The i >= 0 test makes the loop run zero times when the earliest index is negative.
            for( var i = Logger.Ring.GetEarliestIndex(); i >= 0 && i <= internalLogIndex; i++)
            {
                var entry = Logger.Ring.GetLogLine( i);
                if( entry.level != LogLevel.Error)
                {
                    continue;
                }
                logString.AppendLine( entry.GetFullMessageTemp());
            }
            
            logString.AppendLine( "\n\nWARNINGS:\n");
            for( var i = Logger.Ring.GetEarliestIndex(); i >= 0 && i <= internalLogIndex; i++)
            {
                var entry = Logger.Ring.GetLogLine( i);
                if( entry.level != LogLevel.Warn)
                {
                    continue;
                }
                logString.AppendLine( entry.GetFullMessageTemp());
            }

            if (!string.IsNullOrEmpty(calloutLogChannel))
            {
                logString.AppendLine("\n");
                logString.Append(calloutLogChannel);
                logString.AppendLine(" TIMELINE:\n");
                for( var i = Logger.Ring.GetEarliestIndex(); i >= 0 && i <= internalLogIndex; i++)
                {
                    var entry = Logger.Ring.GetLogLine( i);
                    // Channel names match case-insensitively under the invariant culture, so a
                    // callout of "Net" also selects entries logged to "NET".
                    if (!string.Equals( entry.channel, calloutLogChannel, StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }
                    logString.AppendLine( entry.GetFullMessageTemp());
                }
            }

            return logString.ToString();
        }

        public static void CollateLatestMessagesTo( StringBuilder msg, int numToCollate)
        {
            var currentLogIndex = Logger.Ring.GetLatestIndex();
            // Starting at the larger of the two bounds keeps the loop inside the ring: with
            // earliest 40, latest 100 and a count of 200 it starts at 40 and writes 61 entries.
            for( var i = Mathf.Max( Logger.Ring.GetEarliestIndex(), Logger.Ring.GetLatestIndex() - numToCollate); i >= 0 && i <= currentLogIndex; i++)
            {
                var entry = Logger.Ring.GetLogLine( i);
                msg.AppendLine( entry.GetFullMessageTemp());
            }
        }

        /// <summary>
        /// Per-level caps on how many of the newest entries are kept; 20 each by default, and zero
        /// drops that level entirely.
        /// </summary>
        public class CollaterConfig
        {
            public int MaxDebug = 20;
            public int MaxInfo = 20;
            public int MaxLog = 20;
            public int MaxWarning = 20;
            public int MaxError = 20;
        }

        /// <summary>
        /// These overloads fill in Logger.Ring and DefaultGapString for whichever arguments the
        /// caller leaves out.
        /// </summary>
        public static void CollateCountedMessages(StringBuilder msg, CollaterConfig maxes)
        {
            CollateCountedMessages( msg, Logger.Ring, maxes, DefaultGapString);
        }

        public static void CollateCountedMessages(StringBuilder msg, CollaterConfig maxes, string gapString)
        {
            CollateCountedMessages( msg, Logger.Ring, maxes, gapString);
        }

        public static void CollateCountedMessages(StringBuilder msg, LogRing logRing, CollaterConfig maxes)
        {
            CollateCountedMessages( msg, logRing, maxes, DefaultGapString);
        }

        public static void CollateCountedMessages(StringBuilder msg, LogRing logRing, CollaterConfig maxes, string gapString)
        {
            if (tempUsedIndices == null)
            {
                // The capacity, the sum of the caps, is set only when the list is first created on
                // a thread; later calls with larger caps still work because the list grows as
                // needed.
                tempUsedIndices = new List<int>( maxes.MaxDebug + maxes.MaxError + maxes.MaxInfo + maxes.MaxLog + maxes.MaxWarning);
            }
            
            var numDebugs = 0;
            var numInfos = 0;
            var numLogs = 0;
            var numWarns = 0;
            var numErrors = 0;

            var latestIndex = logRing.GetLatestIndex();
            var earliestIndex = logRing.GetEarliestIndex();
            // Walking from newest to oldest means the entries kept for each level are its most
            // recent ones.
            for( var i = latestIndex; i >= 0 && i >= earliestIndex; i--)
            {
                var entry = logRing.GetLogLine( i);
                switch( entry.level)
                {
                case LogLevel.Debug:
                    // The postfix increment compares the old count: with MaxDebug 20, the 20
                    // newest Debug entries pass (0 through 19 < 20) and the 21st fails on 20 < 20.
                    if( numDebugs++ < maxes.MaxDebug)
                    {
                        tempUsedIndices.Add( i);
                    }
                    break;
                case LogLevel.Info:
                    if( numInfos++ < maxes.MaxInfo)
                    {
                        tempUsedIndices.Add( i);
                    }
                    break;
                case LogLevel.Log:
                    if( numLogs++ < maxes.MaxLog)
                    {
                        tempUsedIndices.Add( i);
                    }
                    break;
                case LogLevel.Warn:
                    if( numWarns++ < maxes.MaxWarning)
                    {
                        tempUsedIndices.Add( i);
                    }
                    break;
                case LogLevel.Error:
                    if( numErrors++ < maxes.MaxError)
                    {
                        tempUsedIndices.Add( i);
                    }
                    break;
                default:
                    // Any level value outside the five throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
                }
            }

            // -1 marks that nothing has been written yet, so no gap marker precedes the first
            // line.
            var prevIndex = -1;
            // Reading the list backwards restores oldest-first order; kept indices 97, 98 and 103
            // print 97, 98, the gap string, then 103.
            for( var i = tempUsedIndices.Count - 1; i >= 0; i--)
            {
                var index = tempUsedIndices[i];
                if( prevIndex != -1 && index != prevIndex+1)
                {
                    msg.AppendLine( gapString);
                }

                var entry = logRing.GetLogLine( index);
                msg.AppendLine( entry.GetFullMessageTemp());

                prevIndex = index;
            }

            // Clearing keeps the list's capacity while leaving it empty for the next call on this
            // thread.
            tempUsedIndices.Clear();
        }
    }
}
