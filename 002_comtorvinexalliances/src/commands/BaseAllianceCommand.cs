/*
 * Common base for alliance commands: it looks up the request type's registered RPC code and routes
 * server errors to an optional per-command handler. Subclasses fill the request in PopulateRequest
 * and apply the reply in HandleResponse.
 */
using System;
using com.torvinex.rpc;
using raksha;

namespace com.torvinex.alliances.commands
{
    public abstract class BaseAllianceCommand<TRequest, TResponse>
        : AbstractRpcCommand<TRequest, TResponse>
        where TRequest : ProtoItem, new()
        where TResponse : ProtoItem
    {
        protected BaseAllianceCommand(AllianceCommandErrorHandle customErrorHandler = null)
        {
            this.CustomErrorHandler = customErrorHandler;
        }

        protected abstract override void PopulateRequest(TRequest request);

        protected abstract override void HandleResponse(TResponse response);

        public override int RpcTypeCode
        {
            get
            {
                var rpcTypeCode = AllianceRpcTypeRegistry<TRequest>.TypeCode;

                // A negative code means Register was never called for TRequest, or was given a
                // negative code, so the command fails at once instead of sending with an invalid
                // type.
                if (rpcTypeCode < 0)
                {
                    throw new InvalidOperationException("Set AllianceRpcTypeRegistry<" + typeof(TRequest).Name + ">.TypeCode = RpcType." +
                                                        typeof(TRequest).Name + " before running any commands.");
                }

                return rpcTypeCode;
            }
        }

        public AllianceCommandErrorHandle CustomErrorHandler;

        public override bool ReceivedError(RpcError error)
        {
            // A handler that is set fully replaces the base handling: its bool is returned and
            // base.ReceivedError is not called.
            if (this.CustomErrorHandler != null)
                return this.CustomErrorHandler(error.code, error.message);

            return base.ReceivedError(error);
        }
    }
}
