/*
 * Wire envelopes for batched RPC. A BatchRequest carries Requests and a BatchResponse carries
 * Responses. Each carries header bytes that the service decodes with its own header types.
 * AbstractRpcService pairs each Response with its Request by id and does not check the batch id.
 * Every type reads by key and skips keys it does not know.
 */
using raksha;

namespace com.torvinex.rpc
{
    /// <summary>Why the server could not carry out a request.</summary>
    public class RpcError : ProtoItem
    {
        public int code;
        public string message = string.Empty;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: code = _input.ReadInt(); break;
                case 2: message = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // A zero code and an empty message are left out, so an error read with no keys has
            // code 0 and an empty message.
            if (code != 0) _output.Write(1, code);
            if (!string.IsNullOrEmpty(message)) _output.Write(2, message);
        }
    }

    /// <summary>One request of a batch: its id in the batch, its kind, and its header and body.</summary>
    public class Request : ProtoItem
    {
        public int id;
        public int rpcType;
        public byte[] header = new byte[0];
        public byte[] body = new byte[0];

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadInt(); break;
                case 2: rpcType = _input.ReadInt(); break;
                case 3: header = _input.ReadBytes(); break;
                case 4: body = _input.ReadBytes(); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Unlike RpcError, a Request writes every field, even one that is zero or empty.
            _output.Write(1, id);
            _output.Write(2, rpcType);
            _output.Write(3, header);
            _output.Write(4, body);
        }
    }

    /// <summary>The requests a service sends together, with the service's batch header.</summary>
    public class BatchRequest : ProtoItem
    {
        public int id;
        public byte[] header = new byte[0];
        public Request[] requests = new Request[0];

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadInt(); break;
                case 2: header = _input.ReadBytes(); break;
                // The array that is read replaces the default empty one.
                case 3: requests = (Request[])_input.ReadObjects(typeof(Request)); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            _output.Write(2, header);
            _output.Write(3, requests);
        }
    }

    /// <summary>The answer to one request: its header and body, or the error.</summary>
    public class Response : ProtoItem
    {
        public int id;
        public byte[] header = new byte[0];
        public byte[] body = new byte[0];
        /// <summary>
        /// Has no initializer and stays null unless key 4 is read. A null error is what makes the
        /// service treat the answer as a success.
        /// </summary>
        public RpcError error;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadInt(); break;
                case 2: header = _input.ReadBytes(); break;
                case 3: body = _input.ReadBytes(); break;
                case 4: error = (RpcError)_input.ReadObject(typeof(RpcError)); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            _output.Write(2, header);
            _output.Write(3, body);
            // The error is written only when it is set, so a success carries no key 4.
            if (error != null) _output.Write(4, error, true);
        }
    }

    /// <summary>The answers to a batch, with the service's batch header.</summary>
    public class BatchResponse : ProtoItem
    {
        public int id;
        public byte[] header = new byte[0];
        /// <summary>
        /// An answer whose id matches no waiting request is skipped by the service.
        /// </summary>
        public Response[] responses = new Response[0];

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadInt(); break;
                case 2: header = _input.ReadBytes(); break;
                case 3: responses = (Response[])_input.ReadObjects(typeof(Response)); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            _output.Write(2, header);
            _output.Write(3, responses);
        }
    }
}
