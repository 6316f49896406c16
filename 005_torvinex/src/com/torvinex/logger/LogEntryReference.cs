using UnityEngine;

namespace com.torvinex.logger
{
    /// <summary>
    /// A reference to a <see cref="LogEntry"/> in the <see cref="Logger.Ring"/>.
    /// </summary>
    public struct LogEntryReference
    {
        /// <summary>
        /// The index in <see cref="Logger.Ring"/>.
        /// </summary>
        public int LogIndex;

        /// <summary>
        /// The default of -1 is before any stored index, so a default-built reference has no value.
        /// </summary>
        public LogEntryReference(
            int logIndex = -1)
        {
            this.LogIndex = logIndex;
        }

        /// <summary>
        /// Checks whether this reference is still in the <see cref="Logger.Ring"/>.
        /// </summary>
        public bool HasValue
        {
            get
            {
                // Valid only while the index lies between the earliest and latest kept entry;
                // older entries have been overwritten.
                return Logger.Ring.HaveLogEntry(LogIndex);
            }
        }

        /// <summary>
        /// The <see cref="LogEntry"/> stored at the slot of the
        /// <see cref="Logger.Ring"/> this object refers to.
        /// </summary>
        public LogEntry Value
        {
            get
            {
                // The slot is found by index modulo ring size, so an index no longer held returns
                // whatever entry now occupies that slot; check HasValue first.
                return Logger.Ring.GetLogLine(LogIndex);
            }
        }

        /// <summary>
        /// Clears the value contained in this struct to <see cref="HasValue"/>
        /// is <c>false</c>. This does not remove the value from the log.
        /// </summary>
        public void Clear()
        {
            this.LogIndex = -1;
        }

        public static explicit operator int(LogEntryReference reference)
        {
            return reference.LogIndex;
        }

        public static explicit operator LogEntryReference(int index)
        {
            return new LogEntryReference(index);
        }

        /// <summary>
        /// Checks whether this reference is still in the <see cref="Logger.Ring"/>.
        /// </summary>
        public static implicit operator bool(LogEntryReference reference)
        {
            return reference.HasValue;
        }

        /// <summary>
        /// The <see cref="LogEntry"/> stored at the slot of the
        /// <see cref="Logger.Ring"/> this object refers to.
        /// </summary>
        public static implicit operator LogEntry?(LogEntryReference reference)
        {
            // The getter always returns a value, so null is returned here when HasValue
            // is false.
            return reference.HasValue ? reference.Value : (LogEntry?)null;
        }
    }
}
