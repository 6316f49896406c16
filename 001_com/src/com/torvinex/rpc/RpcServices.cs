using System.Collections;
using System.Collections.Generic;
using com.torvinex.network;
using com.torvinex.network.proto;
using raksha;
using UnityEngine;

namespace com.torvinex.rpc
{
    /// <summary>A service of the server that commands are sent to.</summary>
    public interface IRpcService
    {
        RpcServices Parent { get; set; }
        void Update();
    }

    /// <summary>What the client tells about itself, and how it takes the server's routing headers.</summary>
    public interface IRpcHandler
    {
        string AppVersion { get; }

        /// <summary>Whether the message can be read; false when the server refused it.</summary>
        bool ReceiveServerClientHeader(ServerClientMessageHeader header);
    }

    /// <summary>Who the player is on the server: ids and the session's ticket.</summary>
    public class RpcAuthentication
    {
        public string Ticket = string.Empty;
        public string Clide = string.Empty;
        public string Cinta = string.Empty;
    }

    public class RpcConfig
    {
        /// <summary>Commands are answered locally (HandleMocked) instead of being sent.</summary>
        public bool Mocked;

        /// <summary>The server the client connects to.</summary>
        public LoginConfig NetConfig;
    }

    public interface INetworkLogger
    {
        void LogExecCmd(IRpcService service, IAuditCommand cmd, Request req, ProtoItem header, ProtoItem body);
        void LogFlushingBatch(IRpcService service, ClientServerMessageHeader header, BatchRequest batch);
    }

    /// <summary>
    /// The services of one connection: it sends their messages with the session's ticket, updates
    /// them every frame and runs their coroutines.
    /// </summary>
    public class RpcServices
    {
        private readonly List<IRpcService> services = new List<IRpcService>();
        private readonly MonoBehaviour coroutineHost;

        public readonly RpcAuthentication Authentication = new RpcAuthentication();
        public readonly RpcConfig Config = new RpcConfig();
        public readonly IRpcHandler Handler;
        public readonly INetwork network;
        public INetworkLogger RequestLogger;

        public RpcServices(INetwork network, IRpcHandler handler, MonoBehaviour coroutineHost)
        {
            this.network = network;
            Handler = handler;
            this.coroutineHost = coroutineHost;
        }

        public T Add<T>(T service) where T : IRpcService
        {
            service.Parent = this;
            services.Add(service);
            return service;
        }

        public void Update()
        {
            foreach (var service in services.ToArray())
            {
                service.Update();
            }
        }

        public ClientServerMessageHeader CreateClientServerHeader()
        {
            return new ClientServerMessageHeader { ticket = Authentication.Ticket };
        }

        public INetworkCall Send(ClientServerMessageHeader header, byte[] payload, System.Action<NetworkResponse> callback, int timeoutMs)
        {
            return network.Send(header, payload, callback, timeoutMs);
        }

        /// <summary>Runs the routine as a coroutine; the name is for the log.</summary>
        public Coroutine StartProfiledCoroutine(string name, IEnumerator routine)
        {
            TorviNex.Logger.Logger.DebugCh("rpc", "Starting", name);
            return coroutineHost.StartCoroutine(routine);
        }
    }
}
