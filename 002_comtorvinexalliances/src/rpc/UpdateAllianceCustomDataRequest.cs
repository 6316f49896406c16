/*
 * Wire form of a custom data update: alliance id under key 1 and a nested custom data record under
 * key 3. Key 2 is not read here and is skipped like any other unknown key.
 */
namespace com.torvinex.alliances.rpc
{
    using System.ComponentModel;
    using com.torvinex.alliances.model;

    public class UpdateAllianceCustomDataRequest
        : raksha.ProtoItem
    {
        public string allianceId = string.Empty;
        [DefaultValue(null)]
        public CustomAllianceDataTO data;

        public UpdateAllianceCustomDataRequest()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    break;

                case 3:
                    // The nested record is built by its own ReadAndCreate from the same input.
                    data = CustomAllianceDataTO.ReadAndCreate(_input);
                    break;

                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            // When data is null, key 3 is left out and only the id is sent.
            if (data != null)
            {
                _output.Write(3, data, true);
            }
        }
    }
}
