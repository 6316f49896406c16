using System;
using com.torvinex.network;
using raksha;

namespace com.torvinex.rpc
{
    /// <summary>A command that a batched service sends: its kind, its request, and its answer or error.</summary>
    public interface IAuditCommand : INetworkCommand
    {
        int RpcTypeCode { get; }

        /// <summary>The request, filled in by the command.</summary>
        ProtoItem CreateRequest();

        /// <summary>The body of the answer to the request.</summary>
        void ReceivedResponse(byte[] body);

        /// <summary>The request failed; true when the command dealt with the error itself.</summary>
        bool ReceivedError(RpcError error);
    }

    /// <summary>A command that tells the server something and expects no answer beyond its receipt.</summary>
    public abstract class AbstractAuditCommand<TReq> : IAuditCommand where TReq : ProtoItem, new()
    {
        public IRpcService Service { get; set; }

        public INetworkCall CallStatus { get; set; }

        public virtual float CustomTimeoutSeconds
        {
            get { return 0; }
        }

        public abstract int RpcTypeCode { get; }

        protected abstract void PopulateRequest(TReq request);

        public ProtoItem CreateRequest()
        {
            var request = new TReq();
            PopulateRequest(request);
            return request;
        }

        public virtual void ReceivedResponse(byte[] body)
        {
        }

        public virtual bool ReceivedError(RpcError error)
        {
            return false;
        }

        /// <summary>Under a mocked config the command is answered here instead; by default nothing happens.</summary>
        public virtual void HandleMocked()
        {
        }
    }

    /// <summary>A command whose answer the server sends back as a TResp.</summary>
    public abstract class AbstractRpcCommand<TReq, TResp> : AbstractAuditCommand<TReq>
        where TReq : ProtoItem, new()
        where TResp : ProtoItem
    {
        protected abstract void HandleResponse(TResp response);

        public override void ReceivedResponse(byte[] body)
        {
            var response = (TResp)Activator.CreateInstance(typeof(TResp));
            response.Read(new ProtoInput(body, null));
            HandleResponse(response);
        }
    }
}
