using System;

namespace TorviNex
{
    /// <summary>
    /// A growable buffer of characters that log messages are written into, so logging can reuse buffers
    /// instead of building strings. Only the first <see cref="Length"/> characters of <see cref="Chars"/>
    /// are the contents.
    /// </summary>
    public class CharArray
    {
        public char[] Chars;

        private int length;

        public CharArray() : this(16)
        {
        }

        public CharArray(int capacity)
        {
            Chars = new char[capacity];
        }

        /// <summary>
        /// Starts with the given characters as contents; null starts empty.
        /// </summary>
        public CharArray(char[] initial)
        {
            Chars = initial ?? new char[0];
            length = Chars.Length;
        }

        public int Length
        {
            get { return length; }
            set
            {
                EnsureCapacity(value);
                length = value;
            }
        }

        public void Clear()
        {
            length = 0;
        }

        private void EnsureCapacity(int needed)
        {
            if (needed <= Chars.Length) return;
            var grown = new char[Math.Max(needed, Math.Max(16, Chars.Length * 2))];
            Array.Copy(Chars, grown, length);
            Chars = grown;
        }

        public void Write(char c)
        {
            EnsureCapacity(length + 1);
            Chars[length++] = c;
        }

        /// <summary>
        /// Writes nothing for null.
        /// </summary>
        public void Write(string s)
        {
            if (s == null) return;
            EnsureCapacity(length + s.Length);
            s.CopyTo(0, Chars, length, s.Length);
            length += s.Length;
        }

        public void Write(char[] source, int start, int count)
        {
            if (count <= 0) return;
            EnsureCapacity(length + count);
            Array.Copy(source, start, Chars, length, count);
            length += count;
        }

        public void Write(long value)
        {
            WriteRaw(value, 1);
        }

        /// <summary>
        /// Writes a number in decimal with at least minDigits digits, zero-padded, e.g. 7 with 3 gives "007".
        /// </summary>
        public void WriteRaw(long value, int minDigits)
        {
            if (value < 0)
            {
                Write('-');
                if (value == long.MinValue)
                {
                    Write("9223372036854775808");
                    return;
                }
                value = -value;
            }
            int digits = 1;
            for (long rest = value / 10; rest > 0; rest /= 10) digits++;
            int width = Math.Max(digits, minDigits);
            EnsureCapacity(length + width);
            for (int i = width - 1; i >= 0; i--)
            {
                Chars[length + i] = (char)('0' + value % 10);
                value /= 10;
            }
            length += width;
        }

        /// <summary>
        /// True when both hold the same characters; false against null.
        /// </summary>
        public bool AreContentsEqual(CharArray other)
        {
            if (other == null || other.length != length) return false;
            for (int i = 0; i < length; i++)
            {
                if (Chars[i] != other.Chars[i]) return false;
            }
            return true;
        }

        public override string ToString()
        {
            return new string(Chars, 0, length);
        }
    }
}
