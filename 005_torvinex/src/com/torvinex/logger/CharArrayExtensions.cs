using System;
using System.Text;
using TorviNex;
using UnityEngine;

namespace com.torvinex.logger
{
    /// <summary>
    /// CharArray utility functions.
    /// </summary>
    public static class CharArrayExtensions
    {
        public static CharArray WriteLogTime(this CharArray charArray, DateTime dateTime)
        {
            // Fixed-width fields give "HH:mm:ss.fff", e.g. 9:05:03.7 becomes "09:05:03.007", so
            // timestamps line up in columns.
            charArray.WriteRaw(dateTime.Hour, 2);
            charArray.Write(':');
            charArray.WriteRaw(dateTime.Minute, 2);
            charArray.Write(':');
            charArray.WriteRaw(dateTime.Second, 2);
            charArray.Write('.');
            charArray.WriteRaw(dateTime.Millisecond, 3);
            return charArray;
        }

        /// <summary>
        /// Write the object name and type to a char array.
        /// </summary>
        public static CharArray Write(this CharArray charArray, UnityEngine.Object o)
        {
            // A null object writes nothing at all, unlike the object overload, which writes NULL.
            if (o != null)
            {
                charArray.Write(o.name);
                charArray.Write(" (");
                charArray.Write(o.GetType().FullName);
                charArray.Write(")");
            }
            return charArray;
        }

        /// <summary>
        /// Write a value to a char array, or NULL if the value is null.
        /// </summary>
        public static CharArray Write(this CharArray charArray, object o)
        {
            if (o != null)
            {
                charArray.Write(o.ToString());
            }
            else
            {
                charArray.Write("NULL");
            }
            return charArray;
        }

        /// <summary>
        /// Produces a hash code of the first few places.
        /// </summary>
        public static int GetStableMessageHash(this CharArray message)
        {
            return GetStableMessageHash(message, 0, message.Length);
        }

        /// <summary>
        /// Produces a hash code of the first few places.
        /// </summary>
        public static int GetStableMessageHash(this CharArray message, int start, int end)
        {
            // Two interleaved hashes: even positions feed hash1 and odd positions feed hash2, both
            // seeded with 5381 and mixed with the hash*33 xor step.
            int hash1 = 5381;
            int hash2 = hash1;

            char[] chars = message.Chars;
            // Stops at end or at the first NUL character, so trailing buffer space past a
            // terminator never changes the hash.
            for (int i = start; i < end && chars[i] != '\0'; i += 2)
            {
                hash1 = ((hash1 << 5) + hash1) ^ chars[i];
                // An odd-length range ends after hash1, so the last character is never read past
                // end.
                if (i == end - 1 || chars[i + 1] == '\0')
                    break;
                hash2 = ((hash2 << 5) + hash2) ^ chars[i + 1];
            }

            // Arithmetic overflows and wraps silently in the default unchecked context; the result
            // depends only on the characters, not on the process, unlike string.GetHashCode.
            return hash1 + (hash2 * 1566083941);
        }

        public static StringBuilder Append(this StringBuilder sb, CharArray charArray)
        {
            // Only the first Length characters are appended; spare capacity in Chars is ignored.
            sb.Append(charArray.Chars, 0, charArray.Length);
            return sb;
        }

        public static StringBuilder AppendLine(this StringBuilder sb, CharArray charArray)
        {
            sb.Append(charArray.Chars, 0, charArray.Length);
            sb.AppendLine();
            return sb;
        }
    }
}
