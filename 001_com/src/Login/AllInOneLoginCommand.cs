using com.torvinex.rpc;
using com.torvinex.rpc.userservice;

/// <summary>
/// Logs in with what the token providers put in: the device token, or a username. The answer
/// gives the player's id, the session ticket and the device token to keep.
/// </summary>
public class AllInOneLoginCommand : AbstractUserServiceCommand
{
    public string Cinta;
    public string Username;

    public string Clide { get; private set; }
    public string Ticket { get; private set; }
    public string ResponseCinta { get; private set; }
    public string Error { get; private set; }

    public override ReqRepType RpcType
    {
        get { return ReqRepType.AllInOneLogin; }
    }

    public override void PopulateRequest(BaseReq baseRequest)
    {
        baseRequest.reqAllInOneLogin = new ReqAllInOneLogin { cinta = Cinta ?? string.Empty, username = Username ?? string.Empty };
    }

    public override void HandleResponse(BaseResp response)
    {
        Clide = response.clide;
        if (response.respAllInOneLogin != null)
        {
            Ticket = response.respAllInOneLogin.authenticationTicket;
            ResponseCinta = response.respAllInOneLogin.cinta;
        }
    }

    public override void HandleError(BaseResp response)
    {
        Error = string.IsNullOrEmpty(response.errorMessage) ? response.status.ToString() : response.errorMessage;
    }
}
