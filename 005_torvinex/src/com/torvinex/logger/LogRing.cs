/*
 * Keeps log entries in a fixed-size circular array addressed by an ever-growing global index,
 * mapping each index to a slot by modulo the array length. Callers take a pooled CharArray from
 * Start or GetCharArray, fill it and hand it to EndMessage, which builds a LogEntry, may capture a
 * stack trace and error code, and stores it through AddLogEntry. From then on the ring owns that
 * buffer: when its slot is overwritten or cleared, the buffer goes back to the pool. The array
 * doubles as the lock for ring state, while the pool is guarded by its own lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.torvinex.logger;
using TorviNex;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace com.torvinex.logger
{
    /// <summary>
    /// Holds a series of log lines in order of oldest to newest, in a circular buffer.
    /// </summary>
    /// <remarks>
    /// Many properties are delegate types to allow allocators to be tweaked, or the default
    /// policies adjusted.
    /// </remarks>
    public class LogRing : IDisposable
    {
        /// <summary>
        /// Capacity given to each buffer made by the default CharArrayAllocator.
        /// </summary>
        private const int DefaultMessageCapacity = 256;

        /// <summary>
        /// Also the lock object for ring state; it is null after Dispose.
        /// </summary>
        private LogEntry[] circularLog;
        private readonly Stack<CharArray> charArrayPool = new Stack<CharArray>();
        private readonly ILogHandler[] logHandlers;
        /// <summary>
        /// Global index of the newest entry, or -1 when empty; it never wraps, so with 1024 slots
        /// index 1030 lives in slot 6.
        /// </summary>
        private int latestIndex = -1;

        /// <summary>
        /// A method that produces empty <see cref="CharArray"/>, which will 
        /// be cleared, and filled with new contents. Character arrays are 
        /// allocated on an as-needed basis.
        /// </summary>
        public Func<CharArray> CharArrayAllocator = () => new CharArray(DefaultMessageCapacity);

        /// <summary>
        /// A method predicate to conditionally record a stack trace and
        /// compute an error code.
        /// </summary>
        public Predicate<LogEntry> ShouldRecordStack = entry => entry.level >= LogLevel.Error;

        /// <summary>
        /// A value indicating whether stack traces should try to produce
        /// file and line number information.
        /// </summary>
        public bool StackTraceFileLine = true;

        public LogRing(
            ILogHandler[] newLogHandlers,
            int logRingSize = 1024)
        {
            // A null handler array becomes empty so the loops in Dispose and AddLogEntry need no
            // null check.
            logHandlers = newLogHandlers ?? new ILogHandler[0];

            foreach (var logHandler in logHandlers)
            {
                logHandler.Init();
            }

            // Allocates the ring and fills the buffer pool.
            ClearLogRing(logRingSize);
        }

        public int CircularLogLength
        {
            get
            {
                // Returns zero after Dispose has nulled the array.
                return circularLog != null ? circularLog.Length : 0;
            }
        }

        public ILogHandler[] LogHandlers
        {
            get
            {
                return logHandlers;
            }
        }

        public void Dispose()
        {
            foreach (var logHandler in logHandlers)
            {
                logHandler.Destroy();
            }
            if (circularLog != null)
            {
                lock (circularLog)
                {
                    latestIndex = -1;
                    circularLog = null;
                }
            }
            lock (charArrayPool)
            {
                charArrayPool.Clear();
            }
        }

        /// <summary>
        /// Resizes or creates the ring; an existing ring first returns every slot's buffer to the
        /// pool, so resizing does not lose pooled buffers.
        /// </summary>
        public void ClearLogRing(int newLength)
        {
            if (circularLog == null)
            {
                circularLog = new LogEntry[newLength];
            }
            else
            {
                ClearLogContents();
                Array.Resize(ref circularLog, newLength);
            }
            latestIndex = -1;
            lock (charArrayPool)
            {
                // Tops the pool up to newLength + 4 buffers, counting those already pooled; with
                // 1024 slots and 10 pooled buffers, 1018 are pushed.
                for (int i = charArrayPool.Count; i < newLength + 4; i++)
                {
                    charArrayPool.Push(CharArrayAllocator());
                }
            }
        }

        private void ClearLogContents()
        {
            for (int i = 0; i < circularLog.Length; i++)
            {
                var line = circularLog[i];
                ReleaseCharArray(line.message);
                // A default entry has a null message, which ReleaseCharArray ignores, so clearing
                // twice does not pool a buffer twice.
                circularLog[i] = default(LogEntry);
            }
        }

        private void AdvanceCircularLog()
        {
            // Only increments; the modulo is applied wherever a slot is read or written.
            latestIndex += 1;
        }

        public CharArray Start()
        {
            return GetCharArray();
        }

        /// <summary>
        /// Falls back to the allocator when the pool is empty, calling it outside the lock.
        /// </summary>
        public CharArray GetCharArray()
        {
            lock (charArrayPool)
            {
                if (charArrayPool.Count > 0)
                {
                    return charArrayPool.Pop();
                }
            }
            return CharArrayAllocator();
        }

        public void EndMessage(
            CharArray message,
            LogLevel level,
            string channel,
            int errorCode,
            int skipStackFrames = 1)
        {
            EndMessage(
                message,
                level,
                channel,
                errorCode,
                null,
                skipStackFrames);
        }

        public void EndMessage(
            CharArray message,
            LogLevel level,
            string channel,
            int errorCode,
            Exception exception,
            int skipStackFrames)
        {
            LogEntry entry = new LogEntry()
            {
                timestamp = DateTime.Now,
                channel = channel,
                level = level,
                message = message,
                errorCode = errorCode,
                exception = exception,
                repetitions = 1
            };
            // The frames skipped are this overload plus skipStackFrames more; the level wrappers
            // pass 2, so StackTrace(3) skips this method, the five-argument overload and the
            // wrapper, starting at the wrapper's caller.
            if (ShouldRecordStack(entry))
            {
                entry.stackTrace = new StackTrace(1 + skipStackFrames, StackTraceFileLine);
            }
            // Fills in an error code only for Error and above when none was given, hashing the
            // stack trace if one was captured or else the first 10 message characters.
            entry.MaybeComputeErrorCode();
            AddLogEntry(entry);
        }

        public void AddLogEntry(
            LogEntry logEntry)
        {
            CharArray toRelease = null;
            lock (circularLog)
            {
                // A message equal to the newest one in level, channel, text and error code does
                // not advance the index, so it replaces that slot with a repetition count one
                // higher; three identical warnings in a row occupy one slot with repetitions 3.
                if (latestIndex >= 0)
                {
                    LogEntry previousLine = circularLog[latestIndex % circularLog.Length];
                    if (logEntry.IsDuplicateOf(previousLine))
                    {
                        logEntry.repetitions = previousLine.repetitions + 1;
                    }
                    else
                    {
                        AdvanceCircularLog();
                    }
                }
                else
                {
                    AdvanceCircularLog();
                }
                int entryIndex = latestIndex % circularLog.Length;
                // The displaced buffer is either the duplicate being replaced or the oldest entry
                // overwritten after wrapping; it is released after the lock is dropped.
                toRelease = circularLog[entryIndex].message;
                circularLog[entryIndex] = logEntry;
            }
            ReleaseCharArray(toRelease);

            foreach (var logHandler in logHandlers)
            {
                // Handlers receive the global index and the stored entry.
                logHandler.HandleLog(latestIndex, logEntry);
            }
        }

        public void ReleaseCharArray(CharArray message)
        {
            if (message != null)
            {
                // Resetting the length means the next taker of this buffer starts with empty
                // contents.
                message.Length = 0;
                lock (charArrayPool)
                {
                    charArrayPool.Push(message);
                }
            }
        }

        public void Debug(CharArray message, string channel = null)
        {
            EndMessage(message, LogLevel.Debug, channel, 0, 2);
        }

        public void Log(CharArray message, string channel = null)
        {
            EndMessage(message, LogLevel.Log, channel, 0, 2);
        }

        public void Info(CharArray message, string channel = null)
        {
            EndMessage(message, LogLevel.Info, channel, 0, 2);
        }

        public void Warn(CharArray message, string channel = null)
        {
            EndMessage(message, LogLevel.Warn, channel, 0, 2);
        }

        public void Error(CharArray message, int errorCode, string channel = null)
        {
            EndMessage(message, LogLevel.Error, channel, errorCode, 2);
        }

        public int GetLogSize()
        {
            // Capped at capacity: 5 entries give 5, while 2000 entries in a 1024-slot ring give
            // 1024.
            return Math.Min(latestIndex + 1, circularLog.Length);
        }

        public int GetEarliestIndex()
        {
            lock (circularLog)
            {
                return GetEarliestIndexUnsafe();
            }
        }

        private int GetEarliestIndexUnsafe()
        {
            // Once wrapped, the oldest held index is latest minus length plus one, e.g. latest
            // 1030 in 1024 slots gives 7.
            if (latestIndex >= circularLog.Length)
                return latestIndex - circularLog.Length + 1;
            else if (latestIndex >= 0)
                return 0;
            else
                return -1;
        }

        public int GetLatestIndex()
        {
            lock (circularLog)
            {
                return GetLatestIndexUnsafe();
            }
        }

        private int GetLatestIndexUnsafe()
        {
            return latestIndex;
        }

        public bool HaveLogEntry(int index)
        {
            lock (circularLog)
            {
                // The nested locks on the same array are allowed because Monitor locks are
                // reentrant for the owning thread.
                return index >= GetEarliestIndex() && index <= GetLatestIndex();
            }
        }

        /// <summary>
        /// Obtain a particular log line by its global log line index.
        /// </summary>
        public LogEntry GetLogLine(int index)
        {
            lock (circularLog)
            {
                // The index is not range-checked; an index whose slot has been reused returns the
                // newer entry stored there, so HaveLogEntry should be checked first.
                return circularLog[index % circularLog.Length];
            }
        }

        /// <summary>
        /// Gets the log line as an index from the latest. 0 is the latest log line, 1 is
        /// the penultimate log line.
        /// </summary>
        public LogEntry GetLogLineReverse(int indexBackwardsFromLatest)
        {
            lock (circularLog)
            {
                // Adding the length keeps the operand non-negative before the modulo; latest 2, 8
                // slots and offset 3 give (2 - 3 + 8) % 8 = 7.
                var actualIndex = (latestIndex - indexBackwardsFromLatest + circularLog.Length) % circularLog.Length;
                return circularLog[actualIndex];
            }
        }

        public void Clear()
        {
            if (circularLog != null)
            {
                lock (circularLog)
                {
                    // Returns all buffers to the pool and empties the ring without changing its
                    // size.
                    ClearLogContents();
                    latestIndex = -1;
                }
            }
        }
    }
}
