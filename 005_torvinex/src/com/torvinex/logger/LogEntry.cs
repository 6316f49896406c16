using System;
using System.Diagnostics;
using System.Reflection;
using TorviNex;
using UnityEngine;

namespace com.torvinex.logger
{
    /// <summary>
    /// A single log entry.
    /// </summary>
    public struct LogEntry
    {
        /// <summary>
        /// The time that message was logged.
        /// </summary>
        public DateTime timestamp;

        /// <summary>
        /// Log level.
        /// </summary>
        public LogLevel level;

        /// <summary>
        /// Log channel. This is usually a short 3 to 5 letter word that is capitalized.
        /// </summary>
        public string channel;

        /// <summary>
        /// An error code if available. If not explicitly specified, an error code
        /// is generated for Error or above. This error code can be used to help
        /// uniquify error messages, for reporting and querying.
        /// </summary>
        public int errorCode;

        /// <summary>
        /// This is the number of times that the last message has been repeated.
        /// </summary>
        public uint repetitions;

        /// <summary>
        /// The exception that generated the log message.
        /// See <see cref="System.Exception"/>.
        /// </summary>
        public Exception exception;

        /// <summary>
        /// If this is an error, the stack trace is included in the log.
        /// This value is null for info, warning and log levels.
        /// See <see cref="StackTrace"/>.
        /// </summary>
        public StackTrace stackTrace;

        /// <summary>
        /// This is the log message contents.
        /// </summary>
        public CharArray message;

        /// <summary>
        /// One scratch buffer per thread, so GetFullMessageTemp never allocates after the first
        /// call and threads do not overwrite each other's text.
        /// </summary>
        [ThreadStatic]
        private static CharArray tempFull = null;

        /// <summary>
        /// The returned array is reused by the next call on the same thread; copy it before calling
        /// again.
        /// </summary>
        public CharArray GetFullMessageTemp()
        {
            var charArray = GetTempCharArray();
            WriteFull(charArray);
            return charArray;
        }

        /// <summary>
        /// The copy gets its own message buffer, so it outlives the ring slot being reused, while
        /// exception and stackTrace are still shared references.
        /// </summary>
        public LogEntry DeepCopy()
        {
            // A struct assignment copies every field, so only message needs replacing.
            var copy = this;
            copy.message = new CharArray();
            copy.message.Clear();
            // This dereferences message, so calling DeepCopy on an entry without a message throws.
            copy.message.Write(message.Chars, 0, message.Length);
            return copy;
        }

        public void CopyFrom(
            LogEntry source)
        {
            timestamp = source.timestamp;
            level = source.level;
            channel = source.channel;
            errorCode = source.errorCode;
            repetitions = source.repetitions;
            exception = source.exception;
            stackTrace = source.stackTrace;
            
            if (source.message != null)
            {
                // If the target of the copy doesn't yet have a message
                // string allocated, do so now.
                if (message == null)
                {
                    // Sized to the source length so the first write fits without growing.
                    message = new CharArray(source.message.Length);
                }
                else
                {
                    // Otherwise need to clear the target message container.
                    message.Clear();
                }

                // Actually copy the message contents over.
                message.Write(source.message.Chars, 0, source.message.Length);
            }
            else
            {
                // Keeps the target consistent with a source that has no message.
                message = null;
            }
        }

        /// <summary>
        /// Produces a log formated string containing the log level, channel,
        /// and message in a human-readable form.
        /// </summary>
        public void WriteFull(CharArray charArray)
        {
            WriteTimestamp(charArray);
            charArray.Write(' ');
            WriteLevelCharacter(charArray);
            charArray.Write('\t');
            WriteChannel(charArray);
            charArray.Write('\t');
            // A count is shown only for merged duplicates, e.g. "3x" after three identical lines.
            if (repetitions > 1)
            {
                charArray.Write(repetitions);
                charArray.Write("x\t");
            }
            // The object overload prints NULL for a missing message.
            CharArrayExtensions.Write(charArray, message);
        }

        public void WriteChannel(CharArray charArray)
        {
            if (channel != null)
            {
                // Channels are always printed upper-case, whatever case the caller used.
                for (int i = 0; i < channel.Length; i++)
                    charArray.Write(char.ToUpperInvariant(channel[i]));
            }
        }

        public void WriteLevelCharacter(CharArray charArray)
        {
            // A level outside these five cases writes no character.
            switch (level)
            {
                case LogLevel.Error:
                    charArray.Write('E');
                    break;
                case LogLevel.Warn:
                    charArray.Write('W');
                    break;
                case LogLevel.Info:
                    charArray.Write('I');
                    break;
                case LogLevel.Log:
                    charArray.Write('L');
                    break;
                case LogLevel.Debug:
                    charArray.Write('D');
                    break;
            }
        }
        public void WriteTimestamp(CharArray charArray)
        {
            charArray.WriteLogTime(timestamp);
        }

        private static CharArray GetTempCharArray()
        {
            if (tempFull == null)
            {
                tempFull = new CharArray(512);
            }
            else
            {
                // Only the length is reset; old characters stay in the buffer but are never read.
                tempFull.Length = 0;
            }
            return tempFull;
        }

        public int GetErrorHashCode()
        {
            // A hash over file, line, column, method, parameter types and IL offset per frame
            // gives the same code for the same call site across runs.
            if (stackTrace != null && stackTrace.FrameCount > 0)
            {
                // Borrowed from the ring's pool and returned right after hashing to avoid
                // allocating per error.
                var stackTraceMessage = Logger.Ring.GetCharArray();
                for (int i = 0; i < stackTrace.FrameCount; i++)
                {
                    var frame = stackTrace.GetFrame(i);
                    stackTraceMessage.Write(frame.GetFileName());
                    stackTraceMessage.Write(':');
                    stackTraceMessage.Write(frame.GetFileLineNumber());
                    stackTraceMessage.Write(':');
                    stackTraceMessage.Write(frame.GetFileColumnNumber());
                    var method = frame.GetMethod();
                    if (method != null)
                    {
                        stackTraceMessage.Write('\t');
                        stackTraceMessage.Write(method.Name);
                        ParameterInfo[] paramsInfo = method.GetParameters();
                        foreach (var paramInfo in paramsInfo)
                        {
                            stackTraceMessage.Write(paramInfo.ParameterType.FullName);
                        }
                    }
                    stackTraceMessage.Write('\t');
                    stackTraceMessage.Write(frame.GetILOffset());
                    stackTraceMessage.Write('\n');
                }
                int hashCode = stackTraceMessage.GetStableMessageHash();
                Logger.Ring.ReleaseCharArray(stackTraceMessage);
                // Maps into 900000000..999999999, e.g. hash -123456789 gives remainder -23456789,
                // so the code is 923456789. The remainder has magnitude below 100000000, so
                // Math.Abs cannot overflow.
                return 900000000 + Math.Abs(hashCode % 100000000);
            }
            else
            {
                // With no stack, only the first 10 characters are hashed, so messages differing
                // later share a code.
                int hashCode = message.GetStableMessageHash(0, Math.Min(10, message.Length));
                return 900000000 + Math.Abs(hashCode % 100000000);
            }
        }
  
        public void MaybeComputeErrorCode()
        {
            // An error code the caller gave explicitly is kept; zero means none.
            if (level >= LogLevel.Error && errorCode == 0)
            {
                errorCode = GetErrorHashCode();
            }
        }

        public bool IsDuplicateOf(
            LogEntry previousLine)
        {
            // Error code takes part, so errors from different call sites with equal text are not
            // merged.
            return
                this.level == previousLine.level
                && this.channel == previousLine.channel
                && message.AreContentsEqual(previousLine.message)
                && this.errorCode == previousLine.errorCode;
        }
    }
}
