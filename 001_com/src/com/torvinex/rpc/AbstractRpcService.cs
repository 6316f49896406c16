/*
 * Queue only stores a command. Each Update first fails the batches whose call has failed, then
 * flushes what is queued. Flush gives out increasing batch and request ids and lets the subclass
 * fill the batch header and each request header. Each sent batch stays in inFlight until Received
 * or FailUnanswered removes it. Answers are matched back to their commands by request id.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.network;
using com.torvinex.network.proto;
using raksha;

namespace com.torvinex.rpc
{
    /// <summary>
    /// A service that sends the commands queued on it together: on each update, while connected, one
    /// batch with the service's batch header and, per command, a request header and body. The answer
    /// is handed to each command by request id: its response, or its error. A batch that gets no
    /// answer fails all its commands. Under a mocked config each command handles itself.
    /// </summary>
    public abstract class AbstractRpcService<TBatchReqH, TBatchRespH, TReqH, TRespH> : IRpcService
        where TBatchReqH : ProtoItem, new()
        where TBatchRespH : ProtoItem, new()
        where TReqH : ProtoItem, new()
        where TRespH : ProtoItem, new()
    {
        /// <summary>
        /// A sent batch: its call and the commands still waiting, keyed by request id. Answered
        /// commands are removed, so Fail reaches only the ones left.
        /// </summary>
        private class Batch
        {
            public INetworkCall Call;
            public Dictionary<int, IAuditCommand> Commands;
        }

        private readonly List<IAuditCommand> queued = new List<IAuditCommand>();
        private readonly List<Batch> inFlight = new List<Batch>();
        /// <summary>
        /// Both counters are pre-incremented, so the first batch and request get id 1. requestId
        /// keeps counting across batches.
        /// </summary>
        private int batchId;
        private int requestId;

        public RpcServices Parent { get; set; }

        public abstract string ServiceName { get; }

        public void Queue(IAuditCommand cmd)
        {
            // The command is only sent on the next Update.
            cmd.Service = this;
            queued.Add(cmd);
        }

        public virtual void Update()
        {
            FailUnanswered();
            Flush();
        }

        protected abstract void PopulateBatchRequestHeader(TBatchReqH header);

        protected abstract bool ReceivedBatchResponseHeader(TBatchRespH header);

        protected virtual void PopulatePreRequestHeader(TReqH header)
        {
        }

        /// <summary>
        /// Each per-command overload calls the header-only one by default, so a subclass may
        /// override either.
        /// </summary>
        protected virtual void PopulatePreRequestHeader(TReqH header, IAuditCommand cmd)
        {
            PopulatePreRequestHeader(header);
        }

        protected virtual void PopulatePostRequestHeader(TReqH header)
        {
        }

        protected virtual void PopulatePostRequestHeader(TReqH header, IAuditCommand cmd)
        {
            PopulatePostRequestHeader(header);
        }

        protected abstract bool ReceivedResponseHeader(TRespH header);

        private void Flush()
        {
            if (queued.Count == 0)
            {
                return;
            }
            // Copied and cleared before sending, so commands queued while this flush runs wait for
            // the next one.
            var commands = queued.ToArray();
            queued.Clear();
            if (Parent.Config.Mocked)
            {
                foreach (var cmd in commands)
                {
                    cmd.CallStatus = new MockedNetworkCall();
                    cmd.HandleMocked();
                }
                return;
            }

            var batchHeader = new TBatchReqH();
            PopulateBatchRequestHeader(batchHeader);
            var batch = new BatchRequest { id = ++batchId, header = batchHeader.ToBytes() };
            var sent = new Batch { Commands = new Dictionary<int, IAuditCommand>() };
            var requests = new List<Request>();
            float timeout = 0;
            foreach (var cmd in commands)
            {
                var header = new TReqH();
                // The pre header is filled before CreateRequest builds the body and the post
                // header after it. A subclass can therefore use the command's state from either
                // side.
                PopulatePreRequestHeader(header, cmd);
                var body = cmd.CreateRequest();
                PopulatePostRequestHeader(header, cmd);
                var request = new Request { id = ++requestId, rpcType = cmd.RpcTypeCode, header = header.ToBytes(), body = body.ToBytes() };
                if (Parent.RequestLogger != null)
                {
                    Parent.RequestLogger.LogExecCmd(this, cmd, request, header, body);
                }
                requests.Add(request);
                sent.Commands[request.id] = cmd;
                // The batch waits as long as its slowest command allows. Timeouts of 0, 5 and 2.5
                // s give 5, sent as 5000 ms. If all are 0, 0 is passed to Parent.Send.
                timeout = System.Math.Max(timeout, cmd.CustomTimeoutSeconds);
            }
            batch.requests = requests.ToArray();

            var messageHeader = Parent.CreateClientServerHeader();
            messageHeader.service = ServiceName;
            if (Parent.RequestLogger != null)
            {
                Parent.RequestLogger.LogFlushingBatch(this, messageHeader, batch);
            }
            sent.Call = Parent.Send(messageHeader, batch.ToBytes(), response => Received(sent, response), (int)(timeout * 1000));
            foreach (var cmd in commands)
            {
                // All commands share the batch's call, which NetworkUtil.IsFinished reads.
                cmd.CallStatus = sent.Call;
            }
            inFlight.Add(sent);
        }

        private void Received(Batch sent, NetworkResponse response)
        {
            // Removed first, so FailUnanswered cannot fail this batch a second time.
            inFlight.Remove(sent);
            // A rejected server header or a null payload fails every waiting command with the
            // header's status and message.
            if (!Parent.Handler.ReceiveServerClientHeader(response.header) || response.payload == null)
            {
                Fail(sent, response.header.status, response.header.errorMessage);
                return;
            }
            var batch = ProtoItem.FromBytes<BatchResponse>(response.payload);
            ReceivedBatchResponseHeader(ProtoItem.FromBytes<TBatchRespH>(batch.header));
            foreach (var answer in batch.responses)
            {
                IAuditCommand cmd;
                // Answers with unknown or already answered ids are skipped.
                if (!sent.Commands.TryGetValue(answer.id, out cmd))
                {
                    continue;
                }
                // Removed even when ReceivedResponseHeader then rejects the header. Such a command
                // gets neither its response nor an error.
                sent.Commands.Remove(answer.id);
                if (answer.error != null)
                {
                    Error(cmd, answer.error);
                }
                else if (ReceivedResponseHeader(ProtoItem.FromBytes<TRespH>(answer.header)))
                {
                    cmd.ReceivedResponse(answer.body);
                }
            }
            // Only commands the batch left unanswered are still here, and they fail with code -1.
            // When every command was answered, this does nothing.
            Fail(sent, -1, "no answer in the batch");
        }

        private void FailUnanswered()
        {
            foreach (var sent in inFlight.ToArray())
            {
                // A failed call that got no answer is removed and its commands fail.
                if (sent.Call.Status == NetworkCallStatus.Failed)
                {
                    inFlight.Remove(sent);
                    Fail(sent, -1, "no answer from the server");
                }
            }
        }

        private void Fail(Batch sent, int code, string message)
        {
            foreach (var cmd in sent.Commands.Values.ToArray())
            {
                Error(cmd, new RpcError { code = code, message = message });
            }
            sent.Commands.Clear();
        }

        private void Error(IAuditCommand cmd, RpcError error)
        {
            // A warning is logged only when the command does not deal with the error itself.
            if (!cmd.ReceivedError(error))
            {
                TorviNex.Logger.Logger.WarnCh("rpc", ServiceName, cmd.GetType().Name, "failed:", error.code, error.message);
            }
        }
    }
}
