using System;
using System.Collections;
using com.torvinex.network;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;

/// <summary>
/// Logs the player in through the user service with the enabled token providers: the stored
/// device token (cinta) or a developer username. The device token the server answers with is
/// stored for the next login.
/// </summary>
public class Authenticator
{
    private readonly UserService userService;
    private bool cancelled;

    public readonly CintaProvider CintaProvider = new CintaProvider();
    public readonly UsernameProvider UsernameProvider = new UsernameProvider();

    public Authenticator(UserService userService)
    {
        this.userService = userService;
    }

    public IEnumerator Login(LoginBy loginBy, Action<AuthResult> authResult)
    {
        cancelled = false;
        var command = new AllInOneLoginCommand();
        if (CintaProvider.Enabled) CintaProvider.Populate(command);
        UsernameProvider.Populate(command);
        userService.Execute(command);
        while (!cancelled && command.CallStatus.Status == NetworkCallStatus.Pending)
        {
            yield return null;
        }
        if (cancelled)
        {
            yield break;
        }
        if (string.IsNullOrEmpty(command.Clide))
        {
            authResult(new AuthResult { Success = false, Error = command.Error ?? "no answer from the user service" });
            yield break;
        }
        CintaProvider.Cinta = command.ResponseCinta;
        CintaProvider.PendingRestoreCinta = string.Empty;
        authResult(new AuthResult { Success = true, Clide = command.Clide, Ticket = command.Ticket, Cinta = command.ResponseCinta });
    }

    /// <summary>A login in progress ends without a result.</summary>
    public void Cancel()
    {
        cancelled = true;
    }
}
