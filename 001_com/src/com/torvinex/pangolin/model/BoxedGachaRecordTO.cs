/*
 * Records a chest id and the list of opened box keys with their counts. The list sits under key 3
 * and is read as BoxedGachaRecordKeyCountTO objects; key 2 is not handled and falls to Skip. Write
 * omits an empty chest id and a null list, but it writes an empty list.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.model
{
    public class BoxedGachaRecordTO : ProtoItem
    {
        [DefaultValue("")]
        public string chestId = string.Empty;

        public BoxedGachaRecordKeyCountTO[] openedBoxKeys = new BoxedGachaRecordKeyCountTO[0];

        public BoxedGachaRecordTO()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key) {
            case 1: chestId = _input.ReadString(); break;
            case 3: openedBoxKeys = (BoxedGachaRecordKeyCountTO[])_input.ReadObjects(typeof(BoxedGachaRecordKeyCountTO)); break;

            default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.chestId)) {
                _output.Write(1, this.chestId);
            }
            if (this.openedBoxKeys != null) {
                _output.Write(3, this.openedBoxKeys);
            }
        }
    }
}
