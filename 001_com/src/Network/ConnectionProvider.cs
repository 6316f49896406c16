/*
 * Builds the RPC services over one socket network and, on Connect, opens the socket and runs the
 * Authenticator's login coroutine. A successful login copies the player id, ticket and device
 * token into the Services' Authentication state; a failed one closes the socket. Authenticator
 * must be set before Connect is called.
 */
using System;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc;
using UnityEngine;

/// <summary>
/// Connects to a server and logs in over that connection: the services of the connection (the
/// user, game, alliance and notification services) and the player's authentication live here.
/// </summary>
public class ConnectionProvider : IConnectionProvider, IRpcHandler
{
    public readonly SocketNetwork Network = new SocketNetwork();
    public readonly UserService UserService;
    public readonly GameService GameService;
    public readonly com.torvinex.alliances.service.AllianceService AllianceService;
    public readonly NotificationService NotificationService;

    public ConnectionProvider(MonoBehaviour coroutineHost)
    {
        // Passes itself in as the IRpcHandler; each Add registers a service on these Services and
        // its result is kept in the matching field.
        Services = new RpcServices(Network, this, coroutineHost) { RequestLogger = new global::Network.NetworkLogger() };
        UserService = Services.Add(new UserService());
        GameService = Services.Add(new GameService());
        AllianceService = Services.Add(new com.torvinex.alliances.service.AllianceService());
        NotificationService = Services.Add(new NotificationService());
    }

    public RpcServices Services { get; private set; }

    /// <summary>Logs the player in once connected; the login manager hands its own over.</summary>
    public Authenticator Authenticator { get; set; }

    public string AppVersion
    {
        get { return Application.version; }
    }

    public bool ReceiveServerClientHeader(ServerClientMessageHeader header)
    {
        // A non-OK status is logged with the server's error message and rejected with false; any
        // OK header is accepted.
        if (header.status != ServerClientMessageHeader.StatusOk)
        {
            TorviNex.Logger.Logger.WarnCh("net", "The server refused a message:", header.status, header.errorMessage);
            return false;
        }
        return true;
    }

    public void Connect(LoginConfig config, Action<LoginResult> callback)
    {
        // The config is stored before connecting, and the login starts right after Network.Connect
        // without waiting for the socket; a cancelled login never calls the result callback, so
        // the caller then hears nothing.
        Services.Config.NetConfig = config;
        Network.Connect(config.host, config.port, config.useSsl);
        Services.StartProfiledCoroutine("Login", Authenticator.Login(config.loginBy, result =>
        {
            if (!result.Success)
            {
                TorviNex.Logger.Logger.WarnCh("net", "Login failed:", result.Error);
                Network.Close();
                // Every login failure reaches the caller as Code.Unknown; the error text itself is
                // only logged.
                callback(new LoginResult(LoginResult.Code.Unknown));
                return;
            }
            Services.Authentication.Clide = result.Clide;
            Services.Authentication.Ticket = result.Ticket;
            Services.Authentication.Cinta = result.Cinta;
            callback(LoginResult.Online(result.Clide, result.Cinta));
        }));
    }
}
