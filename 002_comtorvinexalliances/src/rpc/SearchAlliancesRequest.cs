/*
 * Wire form of a search: the text under key 1, count under key 2 and offset under key 3. Reading
 * fills the field that matches each key and skips any other key.
 */
namespace com.torvinex.alliances.rpc
{
    public class SearchAlliancesRequest
        : raksha.ProtoItem
    {
        /// <summary>
        /// Starts empty rather than null, so a request with no term set still writes a string.
        /// </summary>
        public string text = string.Empty;
        public int count;
        public int offset;

        public SearchAlliancesRequest()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    text = _input.ReadString();
                    break;

                case 2:
                    count = _input.ReadInt();
                    break;

                case 3:
                    offset = _input.ReadInt();
                    break;

                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, text);
            _output.Write(2, count);
            _output.Write(3, offset);
        }
    }
}
