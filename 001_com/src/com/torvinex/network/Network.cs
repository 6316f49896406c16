using System;
using com.torvinex.network.proto;
using com.torvinex.rpc;

namespace com.torvinex.network
{
    public enum NetworkCallStatus
    {
        Pending,
        Complete,
        Failed
    }

    /// <summary>The state of one message sent to the server: waiting, answered, or failed.</summary>
    public interface INetworkCall
    {
        NetworkCallStatus Status { get; }
    }

    public class NetworkCall : INetworkCall
    {
        public NetworkCallStatus Status { get; set; }
    }

    /// <summary>The call of a command answered locally under a mocked config.</summary>
    public class MockedNetworkCall : INetworkCall
    {
        public NetworkCallStatus Status
        {
            get { return NetworkCallStatus.Complete; }
        }
    }

    /// <summary>A message from the server: its routing header and its payload.</summary>
    public class NetworkResponse
    {
        public ServerClientMessageHeader header;
        public byte[] payload;
    }

    public interface INetworkCommand
    {
        IRpcService Service { get; set; }
        INetworkCall CallStatus { get; set; }
        float CustomTimeoutSeconds { get; }
        void HandleMocked();
    }

    /// <summary>
    /// The connection to the server: messages sent with a callback for their answer, messages the
    /// server pushes, and the moment the connection is back after it was lost.
    /// </summary>
    public interface INetwork
    {
        event Action<NetworkResponse> OnPushMessageReceived;
        event Action<DateTime> OnNetworkConnectedAfterRetry;
        INetworkCall Send(ClientServerMessageHeader header, byte[] payload, Action<NetworkResponse> callback, int timeoutMs);
    }
}
