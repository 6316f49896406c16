/*
 * Wire form of a name update, filled by UpdateAllianceDataNameCommand: alliance id under key 1 and
 * the new name under key 2. Other keys are skipped when reading.
 */
namespace com.torvinex.alliances.rpc
{
    using com.torvinex.alliances.model;

    public class UpdateAllianceNameRequest
        : raksha.ProtoItem
    {

        public string allianceId = string.Empty;
        /// <summary>
        /// Empty by default, so a request sent without a name carries an empty string, not null.
        /// </summary>
        public string data = string.Empty;

        public UpdateAllianceNameRequest()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    break;

                case 2:
                    data = _input.ReadString();
                    break;

                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            _output.Write(2, data);
        }
    }
}
