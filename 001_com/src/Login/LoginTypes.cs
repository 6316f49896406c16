using System.Collections.Generic;

/// <summary>How the game starts: with the developer login list, offline, mocked, or online.</summary>
public enum LoginStartMode
{
    DevLogin,
    Offline,
    Mock,
    Online
}

/// <summary>The servers the game can log in to: one per environment, and the default one.</summary>
public interface IEnvLogins
{
    LoginStartMode StartMode { get; set; }
    LoginConfig DefaultLogin { get; }
    Dictionary<string, LoginConfig> EnvironmentLogins { get; }
}

/// <summary>Opens the connection to a server and logs in; a refused connection throws SocketException.</summary>
public interface IConnectionProvider
{
    com.torvinex.rpc.RpcServices Services { get; }
    void Connect(LoginConfig config, System.Action<LoginResult> callback);
}

/// <summary>The outcome of logging in: who the player is, with the session's ticket, or the error.</summary>
public class AuthResult
{
    public bool Success;
    public string Clide;
    public string Ticket;
    public string Cinta;
    public string Error;
}

/// <summary>Puts one way of identifying the player into the login command.</summary>
public abstract class AuthTokenProvider
{
    public bool Enabled;

    public abstract void Populate(AllInOneLoginCommand command);
}
