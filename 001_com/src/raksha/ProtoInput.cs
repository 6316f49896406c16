/*
 * Decodes the protobuf wire format from a byte array. It keeps a cursor (position), the end of the
 * message being read (limit) and the header of the last field read. Nested messages are read by
 * narrowing limit to their length and restoring it afterwards, and checkpoints save and restore
 * this whole state. The readers here check limit before taking bytes and throw FormatException
 * when a value would pass it.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

namespace raksha
{
    /// <summary>
    /// Reads what ProtoOutput writes. ReadFieldHeader gives the next field's number, 0 at the end of
    /// the current message; a Read call then reads that field's value. An array read at its first
    /// entry gathers every following entry of the same key (packed scalars are accepted too). Items
    /// created while reading get the input's root.
    /// </summary>
    public class ProtoInput
    {
        /// <summary>
        /// Wire type numbers of the protobuf format, taken from the low three bits of each tag;
        /// Skip refuses any other wire type.
        /// </summary>
        private const int Varint = 0;
        private const int Fixed64 = 1;
        private const int LengthDelimited = 2;
        private const int Fixed32 = 5;

        private readonly byte[] data;
        private readonly RakshaRoot root;
        /// <summary>
        /// position is the next byte to read; limit is the end of the data at top level and the end
        /// of the nested message while ReadObject reads one.
        /// </summary>
        private int position;
        private int limit;
        private int field;
        private int wireType;
        /// <summary>
        /// valuePending is true between a field header and the read of its value; ReadObject uses
        /// it to tell a nested field from the rest of the current message.
        /// </summary>
        private bool valuePending;

        /// <summary>A place in the input to come back to, e.g. after scanning for a subtype field.</summary>
        public class CheckpointItem
        {
            internal int position;
            internal int limit;
            internal int field;
            internal int wireType;
            internal bool valuePending;
        }

        public ProtoInput(byte[] data, RakshaRoot root)
        {
            // Null data is read as empty, so the first ReadFieldHeader returns 0.
            this.data = data ?? new byte[0];
            this.root = root;
            limit = this.data.Length;
        }

        public static T FromBytes<T>(byte[] data, RakshaRoot root) where T : ProtoItem, new()
        {
            var item = new T();
            var input = new ProtoInput(data, root);
            input.Prepare(item);
            item.Read(input);
            return item;
        }

        private void Prepare(ProtoItem item)
        {
            var rakshaItem = item as RakshaItem;
            // Only a RakshaItem takes a root; a plain ProtoItem, or a null root, is left as it is.
            if (root != null && rakshaItem != null) rakshaItem.SetRoot(root);
        }

        public int ReadFieldHeader()
        {
            // Reaching limit ends the current message and clears valuePending, so a later
            // ReadObject doesn't take a stale header as pending.
            if (position >= limit)
            {
                valuePending = false;
                return 0;
            }
            // The field number sits above the low three bits, which hold the wire type; e.g. tag
            // 0x12 (18) is field 2 with wire type 2, length-delimited.
            var tag = ReadVarint();
            field = (int)(tag >> 3);
            wireType = (int)(tag & 7);
            // Field number 0 is returned just like the end of the message, with no value pending.
            valuePending = field != 0;
            return field;
        }

        /// <summary>Skips the value of the field whose header was read last.</summary>
        public void Skip()
        {
            valuePending = false;
            switch (wireType)
            {
                case Varint:
                    ReadVarint();
                    break;
                case Fixed64:
                    Advance(8);
                    break;
                case LengthDelimited:
                    // A length-delimited value is skipped as its length prefix plus that many
                    // bytes.
                    Advance(ReadLength());
                    break;
                case Fixed32:
                    Advance(4);
                    break;
                default:
                    throw new FormatException("Unsupported wire type " + wireType + " of field " + field);
            }
        }

        private void Advance(int count)
        {
            // A negative count, or one that would pass limit, means the data is cut short.
            if (count < 0 || position + count > limit) throw new FormatException("Field " + field + " runs past the end of its message");
            position += count;
        }

        private ulong ReadVarint()
        {
            ulong result = 0;
            // Each byte gives seven bits, lowest group first, and its high bit marks that more
            // bytes follow; e.g. 0xAC 0x02 gives 44 | (2 << 7) = 300. A varint longer than ten
            // bytes is refused.
            for (int shift = 0; shift < 64; shift += 7)
            {
                if (position >= limit) throw new FormatException("Truncated varint");
                byte b = data[position++];
                result |= (ulong)(b & 0x7f) << shift;
                if ((b & 0x80) == 0) return result;
            }
            throw new FormatException("Malformed varint");
        }

        private int ReadLength()
        {
            var length = ReadVarint();
            // The length is compared as a ulong so a huge value can't overflow int before the
            // check; any length that passes fits in int.
            if (length > (ulong)(limit - position)) throw new FormatException("Field " + field + " runs past the end of its message");
            return (int)length;
        }

        private ulong ReadScalar()
        {
            valuePending = false;
            return ReadVarint();
        }

        public int ReadInt()
        {
            // Casting through long keeps negative ints, which arrive as varints of their 64-bit
            // form; e.g. all 64 bits set becomes -1.
            return (int)(long)ReadScalar();
        }

        public uint ReadUint()
        {
            return (uint)ReadScalar();
        }

        public long ReadLong()
        {
            return (long)ReadScalar();
        }

        public bool ReadBool()
        {
            return ReadScalar() != 0;
        }

        public int ReadIntZ()
        {
            var raw = (uint)ReadScalar();
            // Zigzag decoding turns even raw values into non-negative numbers and odd raw values
            // into negative ones: 0→0, 1→-1, 2→1, 3→-2.
            return (int)(raw >> 1) ^ -(int)(raw & 1);
        }

        public long ReadLongZ()
        {
            var raw = ReadScalar();
            return (long)(raw >> 1) ^ -(long)(raw & 1);
        }

        public float ReadFloat()
        {
            valuePending = false;
            Advance(4);
            // After Advance the float's four bytes end at position; they are read little-endian,
            // as the format stores them.
            return BinaryPrimitives.ReadSingleLittleEndian(new ReadOnlySpan<byte>(data, position - 4, 4));
        }

        public byte[] ReadBytes()
        {
            valuePending = false;
            int length = ReadLength();
            var result = new byte[length];
            Array.Copy(data, position, result, 0, length);
            position += length;
            return result;
        }

        public string ReadString()
        {
            valuePending = false;
            int length = ReadLength();
            // The bytes are decoded as UTF-8; ReadLength has already checked that they lie within
            // limit.
            var result = Encoding.UTF8.GetString(data, position, length);
            position += length;
            return result;
        }

        /// <summary>
        /// After an array entry: reads the next header when it is another entry of the array's field,
        /// else leaves the input where it was.
        /// </summary>
        private bool NextEntryOfSameField(int arrayField, int arrayWireType)
        {
            // Peeks at the next tag; on a mismatch the position is rewound so the caller's next
            // ReadFieldHeader reads that tag itself.
            int savedPosition = position;
            if (position < limit)
            {
                var tag = ReadVarint();
                if ((int)(tag >> 3) == arrayField && (int)(tag & 7) == arrayWireType)
                {
                    field = arrayField;
                    wireType = arrayWireType;
                    valuePending = true;
                    return true;
                }
            }
            position = savedPosition;
            // After the array the header state is the array's own field, and valuePending stays as
            // the last entry's read left it.
            field = arrayField;
            wireType = arrayWireType;
            return false;
        }

        public string[] ReadStrings()
        {
            // The array's key and wire type come from the header just read, and the first entry is
            // read without peeking, so that header must be pending.
            int arrayField = field, arrayWireType = wireType;
            var values = new List<string>();
            do
            {
                values.Add(ReadString());
            }
            while (NextEntryOfSameField(arrayField, arrayWireType));
            return values.ToArray();
        }

        private List<ulong> ReadScalars()
        {
            int arrayField = field, arrayWireType = wireType;
            var values = new List<ulong>();
            do
            {
                // A length-delimited entry is a packed run, so varints are read until its length
                // is used up. Because NextEntryOfSameField also matches the wire type, packed and
                // unpacked entries of one key are not gathered together.
                if (wireType == LengthDelimited)
                {
                    valuePending = false;
                    int end = ReadLength() + position;
                    while (position < end) values.Add(ReadVarint());
                }
                else
                {
                    values.Add(ReadScalar());
                }
            }
            while (NextEntryOfSameField(arrayField, arrayWireType));
            return values;
        }

        public int[] ReadInts()
        {
            // Each value is cast as ReadInt casts it, so negative ints come through.
            return ReadScalars().ConvertAll(v => (int)(long)v).ToArray();
        }

        public uint[] ReadUints()
        {
            return ReadScalars().ConvertAll(v => (uint)v).ToArray();
        }

        public long[] ReadLongs()
        {
            return ReadScalars().ConvertAll(v => (long)v).ToArray();
        }

        public object ReadObject(Type type)
        {
            // The type needs a parameterless constructor and must be a ProtoItem; the new item
            // gets the root before it reads.
            var item = (ProtoItem)Activator.CreateInstance(type);
            Prepare(item);
            return ReadObject(item);
        }

        /// <summary>
        /// Reads into the given item: the nested message of the field whose header was read last, or,
        /// with no header pending, the rest of the current message.
        /// </summary>
        public ProtoItem ReadObject(ProtoItem item)
        {
            // With no header pending, the item reads on within the current limit, as a top-level
            // message does.
            if (!valuePending)
            {
                item.Read(this);
                return item;
            }
            valuePending = false;
            int outerField = field, outerWireType = wireType;
            // The nested message's length sets a narrower limit, so the item's own reads stop at
            // its end.
            int length = ReadLength();
            int outerLimit = limit;
            limit = position + length;
            item.Read(this);
            // Jumping to the nested limit passes over anything the item left unread. Restoring the
            // outer limit and header then lets the outer message go on after this field.
            position = limit;
            limit = outerLimit;
            field = outerField;
            wireType = outerWireType;
            valuePending = false;
            return item;
        }

        public Array ReadObjects(Type elementType)
        {
            return ReadObjects(elementType, input => (ProtoItem)input.ReadObject(elementType));
        }

        public Array ReadObjects(Type elementType, Func<ProtoInput, ProtoItem> create)
        {
            int arrayField = field, arrayWireType = wireType;
            var items = new List<ProtoItem>();
            do
            {
                // Each entry is made by create at the current pending header. The entries are
                // copied into an array of elementType, so the caller can cast it, e.g. to
                // Language[].
                items.Add(create(this));
            }
            while (NextEntryOfSameField(arrayField, arrayWireType));
            var array = Array.CreateInstance(elementType, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                array.SetValue(items[i], i);
            }
            return array;
        }

        /// <summary>
        /// Marks the current place and, when a nested message's header is pending, narrows the input to
        /// that message so it can be scanned.
        /// </summary>
        public CheckpointItem StartCheckPoint()
        {
            var checkpoint = new CheckpointItem
            {
                position = position,
                limit = limit,
                field = field,
                wireType = wireType,
                valuePending = valuePending
            };
            // Only a pending length-delimited header narrows the input; otherwise the checkpoint
            // just marks the place.
            if (valuePending && wireType == LengthDelimited)
            {
                valuePending = false;
                int length = ReadLength();
                // Unlike in ReadObject, this narrowed limit stays in force until RestoreCheckpoint
                // brings back both the position and the outer limit.
                limit = position + length;
            }
            return checkpoint;
        }

        public void RestoreCheckpoint(CheckpointItem checkpoint)
        {
            // Every part of the state is put back, so a pending nested message can be read again
            // from its header.
            position = checkpoint.position;
            limit = checkpoint.limit;
            field = checkpoint.field;
            wireType = checkpoint.wireType;
            valuePending = checkpoint.valuePending;
        }
    }
}
