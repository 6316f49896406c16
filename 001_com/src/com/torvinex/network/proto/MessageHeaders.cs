using raksha;

namespace com.torvinex.network.proto
{
    /// <summary>
    /// Routes a client message: the service it is for, the token its answer will carry, and the
    /// session's authentication ticket.
    /// </summary>
    public class ClientServerMessageHeader : ProtoItem
    {
        public string service = string.Empty;
        public long tokenid;
        public string ticket = string.Empty;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    service = _input.ReadString();
                    break;
                case 2:
                    tokenid = _input.ReadLong();
                    break;
                case 3:
                    ticket = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, service);
            if (tokenid != 0) _output.Write(2, tokenid);
            if (!string.IsNullOrEmpty(ticket)) _output.Write(3, ticket);
        }
    }

    /// <summary>
    /// Routes a server message: the token of the client message it answers (0 for a message the
    /// server pushes) and whether the server could handle it (status 0) or why not.
    /// </summary>
    public class ServerClientMessageHeader : ProtoItem
    {
        public const int StatusOk = 0;

        public long tokenid;
        public int status = StatusOk;
        public string errorMessage = string.Empty;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    tokenid = _input.ReadLong();
                    break;
                case 2:
                    status = _input.ReadInt();
                    break;
                case 3:
                    errorMessage = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (tokenid != 0) _output.Write(1, tokenid);
            if (status != StatusOk) _output.Write(2, status);
            if (!string.IsNullOrEmpty(errorMessage)) _output.Write(3, errorMessage);
        }
    }
}
