using System;

namespace raksha
{
    /// <summary>
    /// A message: its fields are written as protobuf-compatible tagged fields and read back by key.
    /// </summary>
    public class ProtoItem
    {
        /// <summary>Reads the value of one field; a key the item does not know is skipped.</summary>
        protected virtual void ReadKey(int _key, ProtoInput _input)
        {
            _input.Skip();
        }

        public virtual void Write(ProtoOutput _output)
        {
        }

        /// <summary>Reads fields until the end of the message.</summary>
        public virtual void Read(ProtoInput input)
        {
            int key;
            while ((key = input.ReadFieldHeader()) != 0)
            {
                ReadKey(key, input);
            }
        }

        public byte[] ToBytes()
        {
            var output = new ProtoOutput();
            Write(output);
            return output.ToArray();
        }

        public static T FromBytes<T>(byte[] data) where T : ProtoItem, new()
        {
            return ProtoInput.FromBytes<T>(data, null);
        }

        /// <summary>A copy of the same type made by writing this item and reading it back.</summary>
        public ProtoItem DeepCopy()
        {
            var copy = (ProtoItem)Activator.CreateInstance(GetType());
            var item = this as RakshaItem;
            RakshaRoot root = item != null ? item.Root : null;
            if (root != null) ((RakshaItem)copy).SetRoot(root);
            copy.Read(new ProtoInput(ToBytes(), root));
            return copy;
        }
    }
}
