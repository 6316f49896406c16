/*
 * Holds the user service's request kinds and statuses, a body type for each kind of request and
 * response, and the all-in-one login pair. The two login types take one field per ReadKey call,
 * choosing by key. Their Write emits only non-empty strings under the same keys, so a written
 * message reads back into the same values and an empty field is never sent.
 */
namespace com.torvinex.rpc.userservice
{
    /// <summary>
    /// As in each enum here, the first member is the zero value, so a field of this type that is
    /// never set holds the Unknown member.
    /// </summary>
    public enum ReqRepType
    {
        UnknownReqRepType,
        AllInOneLogin
    }

    public enum ReqRepStatus
    {
        UnknownReqRepStatus,
        OK,
        Error
    }

    /// <summary>
    /// Only the unknown member exists, so every value of this type is the default.
    /// </summary>
    public enum LoginBy
    {
        UNKNOWN
    }

    // The request and response bodies that BaseReq and BaseResp carry, one per kind of request.
    public class ReqLogin : raksha.ProtoItem { }
    public class RespLogin : raksha.ProtoItem { }
    public class ReqGetClidesByFacebook : raksha.ProtoItem { }
    public class RespGetClidesByFacebook : raksha.ProtoItem { }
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

    /// <summary>
    /// Logs in with the device token (cinta) or, for a developer login, a username; with neither
    /// the server makes a new player.
    /// </summary>
    public class ReqAllInOneLogin : raksha.ProtoItem
    {
        /// <summary>
        /// The DefaultValue attribute names the same empty string the field starts with and that
        /// Write leaves out.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string cinta = string.Empty;
        [System.ComponentModel.DefaultValue("")]
        public string username = string.Empty;

        public ReqAllInOneLogin()
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            // Key 1 carries cinta and key 2 username; any other key has its value skipped, so a
            // message with extra fields still reads.
            switch (_key)
            {
                case 1:
                    this.cinta = _input.ReadString();
                    break;
                case 2:
                    this.username = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // Empty strings are not written, so the reader keeps its empty default; a request with
            // neither field is an empty message.
            if (!string.IsNullOrEmpty(this.cinta))
            {
                _output.Write(1U, this.cinta);
            }
            if (!string.IsNullOrEmpty(this.username))
            {
                _output.Write(2U, this.username);
            }
        }
    }

    /// <summary>
    /// The session ticket and the device token of the logged-in player.
    /// </summary>
    public class RespAllInOneLogin : raksha.ProtoItem
    {
        [System.ComponentModel.DefaultValue("")]
        public string authenticationTicket = string.Empty;
        [System.ComponentModel.DefaultValue("")]
        public string cinta = string.Empty;

        public RespAllInOneLogin()
        {
        }

        /// <summary>
        /// The keys match the request's layout, with key 1 holding the ticket here; a response
        /// without key 1 leaves authenticationTicket empty rather than null.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.authenticationTicket = _input.ReadString();
                    break;
                case 2:
                    this.cinta = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.authenticationTicket))
            {
                _output.Write(1U, this.authenticationTicket);
            }
            if (!string.IsNullOrEmpty(this.cinta))
            {
                _output.Write(2U, this.cinta);
            }
        }
    }
}
