/*
 * Empty reply to a player data update: it has no fields, skips every key on read and writes
 * nothing.
 */
namespace com.torvinex.alliances.rpc
{
    public class UpdatePlayerDataResponse
        : raksha.ProtoItem
    {
        public UpdatePlayerDataResponse()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            _input.Skip();
        }

        public override void Write(raksha.ProtoOutput _output)
        {
        }
    }
}
