/*
 * Appends tagged fields to one growing byte list, in call order; nothing is ever cleared, and
 * ToArray copies out what has been written so far. Every public Write first emits a tag varint,
 * which is the key shifted left by 3 and ORed with the wire type, then its payload. A nested item
 * is serialized by its own ToBytes into a separate ProtoOutput, so its length is known before the
 * length prefix goes out.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

namespace raksha
{
    /// <summary>
    /// Writes protobuf-compatible fields: varints (zigzag for the Z forms), fixed32 floats, and
    /// length-delimited strings, bytes and nested items. An array is one entry per element under the
    /// same key; a null string or array writes nothing; a nested item is written even when empty.
    /// </summary>
    public class ProtoOutput
    {
        /// <summary>
        /// Wire-type numbers of the protobuf encoding; they fill the low 3 bits of each tag.
        /// </summary>
        private const int Varint = 0;
        private const int Fixed32 = 5;
        private const int LengthDelimited = 2;

        private readonly List<byte> bytes = new List<byte>();

        public byte[] ToArray()
        {
            return bytes.ToArray();
        }

        private void WriteVarint(ulong value)
        {
            // Emits 7 bits per byte, lowest group first, with the high bit set on every byte but
            // the last. For example, 300 gives 0xAC and then 0x02.
            while (value >= 0x80)
            {
                bytes.Add((byte)(value | 0x80));
                value >>= 7;
            }
            bytes.Add((byte)value);
        }

        private void WriteTag(uint key, int wireType)
        {
            // Key 3 with LengthDelimited gives (3 << 3) | 2 = 26, which is one byte, 0x1A.
            WriteVarint(((ulong)key << 3) | (uint)wireType);
        }

        private void WriteLengthDelimited(uint key, byte[] data)
        {
            WriteTag(key, LengthDelimited);
            WriteVarint((ulong)data.Length);
            bytes.AddRange(data);
        }

        public void Write(uint key, int value)
        {
            WriteTag(key, Varint);
            // Widening through long sign-extends a negative int, so -1 becomes ulong.MaxValue and
            // takes ten bytes, as protobuf int32 does.
            WriteVarint((ulong)(long)value);
        }

        public void Write(uint key, uint value)
        {
            WriteTag(key, Varint);
            WriteVarint(value);
        }

        public void Write(uint key, long value)
        {
            WriteTag(key, Varint);
            WriteVarint((ulong)value);
        }

        public void Write(uint key, bool value)
        {
            WriteTag(key, Varint);
            WriteVarint(value ? 1UL : 0UL);
        }

        public void Write(uint key, float value)
        {
            WriteTag(key, Fixed32);
            var data = new byte[4];
            BinaryPrimitives.WriteSingleLittleEndian(data, value);
            bytes.AddRange(data);
        }

        public void Write(uint key, string value)
        {
            if (value == null) return;
            WriteLengthDelimited(key, Encoding.UTF8.GetBytes(value));
        }

        public void Write(uint key, byte[] value)
        {
            if (value == null) return;
            WriteLengthDelimited(key, value);
        }

        public void WriteZ(uint key, int value)
        {
            WriteTag(key, Varint);
            // Zigzag maps small magnitudes to small varints: 0→0, -1→1, 1→2, -2→3. The arithmetic
            // shift by 31 is all ones for a negative value.
            WriteVarint((uint)((value << 1) ^ (value >> 31)));
        }

        public void WriteZ(uint key, long value)
        {
            WriteTag(key, Varint);
            WriteVarint((ulong)((value << 1) ^ (value >> 63)));
        }

        public void Write(uint key, string[] values)
        {
            if (values == null) return;
            foreach (var value in values)
            {
                // A null element is written as an empty string, so the count and order of elements
                // survive.
                Write(key, value ?? string.Empty);
            }
        }

        public void Write(uint key, int[] values)
        {
            if (values == null) return;
            foreach (var value in values)
            {
                Write(key, value);
            }
        }

        public void Write(uint key, long[] values)
        {
            if (values == null) return;
            foreach (var value in values)
            {
                Write(key, value);
            }
        }

        public void Write(uint key, ProtoItem item)
        {
            Write(key, item, true);
        }

        public void Write(uint key, ProtoItem item, bool writeEmpty)
        {
            if (item == null) return;
            var nested = item.ToBytes();
            // With writeEmpty false, an item that serializes to zero bytes is left out entirely.
            if (nested.Length > 0 || writeEmpty) WriteLengthDelimited(key, nested);
        }

        /// <summary>One nested entry per element; a null element is written as an empty item.</summary>
        public void Write(uint key, ProtoItem[] items)
        {
            if (items == null) return;
            foreach (var item in items)
            {
                // A null element still takes one zero-length entry, so positions are kept.
                WriteLengthDelimited(key, item == null ? new byte[0] : item.ToBytes());
            }
        }
    }
}
