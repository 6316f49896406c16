namespace com.torvinex.rpc.userservice
{
    public enum ReqRepType
    {
        UnknownReqRepType
    }

    public enum ReqRepStatus
    {
        UnknownReqRepStatus,
        OK
    }

    public enum LoginBy
    {
        UNKNOWN
    }

    // The request and response bodies that BaseReq and BaseResp carry, one per kind of request.
    public class ReqLogin : raksha.ProtoItem { }
    public class RespLogin : raksha.ProtoItem { }
    public class ReqGetClidesByFacebook : raksha.ProtoItem { }
    public class RespGetClidesByFacebook : raksha.ProtoItem { }
    public class ReqAllInOneLogin : raksha.ProtoItem { }
    public class RespAllInOneLogin : raksha.ProtoItem { }
    public class ReqAttachFacebook : raksha.ProtoItem { }
    public class RespAttachFacebook : raksha.ProtoItem { }
    public class ReqAttachGameCenter : raksha.ProtoItem { }
    public class RespAttachGameCenter : raksha.ProtoItem { }
    public class ReqGetIdentity : raksha.ProtoItem { }
    public class RespGetIdentity : raksha.ProtoItem { }
    public class ReqAttachDeviceCintaToken : raksha.ProtoItem { }
    public class RespAttachDeviceCintaToken : raksha.ProtoItem { }
    public class ReqAttachGooglePlay : raksha.ProtoItem { }
    public class RespAttachGooglePlay : raksha.ProtoItem { }
    public class ReqRecoverLogin : raksha.ProtoItem { }
    public class RespRecoverLogin : raksha.ProtoItem { }
    public class ReqValidateAuthToken : raksha.ProtoItem { }
    public class RespValidateAuthToken : raksha.ProtoItem { }
}
