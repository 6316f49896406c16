/*
 * Pairs a box key with a count. Write omits each when it is at its default, an empty string or
 * zero, and a reader restores those values from the initializers. The count is read with ReadIntZ
 * and written with WriteZ, so the two must stay paired.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.pangolin.model
{
    public class BoxedGachaRecordKeyCountTO : ProtoItem
    {
        [DefaultValue("")]
        public string boxKey = string.Empty;

        [DefaultValue(0)]
        public int count = 0;

        public BoxedGachaRecordKeyCountTO()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key) {
            case 1: boxKey = _input.ReadString(); break;
            case 2: count = _input.ReadIntZ(); break;

            default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.boxKey)) {
                _output.Write(1, this.boxKey);
            }
            if (this.count != 0) {
                _output.WriteZ(2, this.count);
            }
        }
    }
}
