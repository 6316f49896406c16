/*
 * Wire form of the reply to every alliance data update: the full alliance record under key 1, read
 * as a nested object.
 */
namespace com.torvinex.alliances.rpc
{
    using System.ComponentModel;
    using com.torvinex.alliances.model;

    public class UpdateAllianceDataResponse
        : raksha.ProtoItem
    {
        [DefaultValue(null)]
        public AllianceTO alliance;

        public UpdateAllianceDataResponse()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
                    break;

                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // A null alliance writes nothing, so the reply is empty on the wire and reads back
            // with alliance null.
            if (alliance != null)
            {
                _output.Write(1, alliance, true);
            }
        }
    }
}
