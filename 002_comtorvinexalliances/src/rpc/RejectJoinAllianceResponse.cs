/*
 * Wire form of the reject reply: a single result enum stored under key 1 as an unsigned integer.
 */
namespace com.torvinex.alliances.rpc
{
    public class RejectJoinAllianceResponse
        : raksha.ProtoItem
    {
        public RejectJoinAllianceResult result;
        
        public RejectJoinAllianceResponse()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // The raw value is cast without a range check, so a number outside the enum
                    // becomes a value with no named member.
                    result = (RejectJoinAllianceResult)_input.ReadUint();
                    break;

                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, (uint)result);
        }
    }
}
