/*
 * Wire form of a country update: alliance id under key 1 and the new value as a string under key
 * 2. Other keys are skipped when reading.
 */
namespace com.torvinex.alliances.rpc
{
    using com.torvinex.alliances.model;

    public class UpdateAllianceCountryRequest
        : raksha.ProtoItem
    {

        public string allianceId = string.Empty;
        public string data = string.Empty;

        public UpdateAllianceCountryRequest()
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

        /// <summary>
        /// Both fields are written even when they are empty, since they default to empty strings.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            _output.Write(2, data);
        }
    }
}
