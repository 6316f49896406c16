/*
 * Wire form of search results: an array of alliance records under key 1.
 */
namespace com.torvinex.alliances.rpc
{
    using com.torvinex.alliances.model;

    public class SearchAlliancesResponse
        : raksha.ProtoItem
    {
        /// <summary>
        /// Defaults to an empty array, so a reply with no key 1 still yields zero results rather
        /// than null.
        /// </summary>
        public AllianceTO[] alliances = new AllianceTO[0];

        public SearchAlliancesResponse()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    alliances = (AllianceTO[])_input.ReadObjects(typeof(AllianceTO));
                    break;

                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // A null array is not written; key 1 is then absent and a reader keeps its empty
            // default.
            if (alliances != null)
            {
                _output.Write(1, alliances);
            }
        }
    }
}
