/*
 * Wire form of a player data update: one nested member data record under key 1, with no alliance
 * id.
 */
namespace com.torvinex.alliances.rpc
{
    using System.ComponentModel;
    using com.torvinex.alliances.model;

    public class UpdatePlayerDataRequest
        : raksha.ProtoItem
    {

        [DefaultValue(null)]
        public AllianceMemberDataTO data;

        public UpdatePlayerDataRequest()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // The record is read as a nested object of the member data type.
                    data = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
                    break;

                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // A null record leaves key 1 out, so the request is empty on the wire.
            if (data != null)
            {
                _output.Write(1, data, true);
            }
        }
    }
}
