/*
 * Declares the user-service wire messages as raksha.ProtoItem subclasses. BaseReq and BaseResp are
 * the request and reply envelopes: each has header fields plus optional nested bodies under their
 * own keys. Smaller records cover identity, platform verification and login conflicts. Each class
 * decodes in ReadKey by switching on the field key and skipping keys it does not know. Write emits
 * the same keys, so the two tables must stay in step when a field is added. Write usually omits a
 * field that holds its default (0, false, null or empty string), so the reader keeps its initial
 * value; the exceptions are noted where they occur.
 */
namespace com.torvinex.rpc.userservice
{
/// <summary>
/// Request envelope. UserService.Execute fills id, timestamp, appVersion and authenticationTicket,
/// sets type from the command, and the command's PopulateRequest sets the body field it needs.
/// </summary>
public class BaseReq : raksha.ProtoItem {
public int id;
/// <summary>
/// The DefaultValue attributes record each field's default; Write's own checks decide what is
/// omitted, and for type that check is a numeric value of 0.
/// </summary>
[global::System.ComponentModel.DefaultValueAttribute(ReqRepType.UnknownReqRepType)]
public ReqRepType type;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqLogin reqLogin;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqGetClidesByFacebook reqGetClidesByFacebook;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqAllInOneLogin reqAllInOneLogin;
/// <summary>
/// Omitted when null or empty, so a request sent without authentication carries no key 3 and
/// decodes with string.Empty.
/// </summary>
[global::System.ComponentModel.DefaultValueAttribute("")]
public string authenticationTicket = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqAttachFacebook reqAttachFacebook;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqAttachGameCenter reqAttachGameCenter;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqGetIdentity reqGetIdentity;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqAttachDeviceCintaToken reqAttachDeviceCintaToken;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqAttachGooglePlay reqAttachGooglePlay;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqRecoverLogin reqRecoverLogin;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public ReqValidateAuthToken reqValidateAuthToken;
[global::System.ComponentModel.DefaultValueAttribute(false)]
public bool simulateProductionMode;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string appVersion = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute(0L)]
public long timestamp;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string deviceUUID = string.Empty;

/// <summary>
/// Called once per field read from the input; the cases are listed out of key order, which does not
/// matter because each case matches its key exactly.
/// </summary>
protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.id = _input.ReadInt();
      break;
    case 2:
      // Enums are read as an unsigned number and cast, so a value with no named member still
      // decodes as that raw enum number instead of failing.
      this.type = (ReqRepType)(int)_input.ReadUint();
      break;
    case 3:
      this.authenticationTicket = _input.ReadString();
      break;
    case 800:
      // Nested bodies are decoded with ReadObject for the stated type; if the same key appears
      // twice, the later value replaces the earlier one.
      this.reqAttachFacebook = (ReqAttachFacebook)_input.ReadObject(typeof(ReqAttachFacebook));
      break;
    case 109:
      this.reqGetClidesByFacebook = (ReqGetClidesByFacebook)_input.ReadObject(typeof(ReqGetClidesByFacebook));
      break;
    case 102:
      this.reqLogin = (ReqLogin)_input.ReadObject(typeof(ReqLogin));
      break;
    case 112:
      this.reqAllInOneLogin = (ReqAllInOneLogin)_input.ReadObject(typeof(ReqAllInOneLogin));
      break;
    case 802:
      this.reqAttachGameCenter = (ReqAttachGameCenter)_input.ReadObject(typeof(ReqAttachGameCenter));
      break;
    case 804:
      this.reqGetIdentity = (ReqGetIdentity)_input.ReadObject(typeof(ReqGetIdentity));
      break;
    case 806:
      this.reqAttachDeviceCintaToken = (ReqAttachDeviceCintaToken)_input.ReadObject(typeof(ReqAttachDeviceCintaToken));
      break;
    case 807:
      this.reqAttachGooglePlay = (ReqAttachGooglePlay)_input.ReadObject(typeof(ReqAttachGooglePlay));
      break;
    case 808:
      this.reqRecoverLogin = (ReqRecoverLogin)_input.ReadObject(typeof(ReqRecoverLogin));
      break;
    case 809:
      this.reqValidateAuthToken = (ReqValidateAuthToken)_input.ReadObject(typeof(ReqValidateAuthToken));
      break;
    case 6:
      this.simulateProductionMode = _input.ReadBool();
      break;
    case 7:
      this.appVersion = _input.ReadString();
      break;
    case 11:
      this.timestamp = _input.ReadLong();
      break;
    case 12:
      this.deviceUUID = _input.ReadString();
      break;
    default:
      // Keys with no case are skipped rather than rejected, so extra fields in the input do not
      // stop decoding.
      _input.Skip();
      break;
  }
}

/// <summary>
/// Writes header fields in ascending key order, then each non-null nested body in ascending key
/// order.
/// </summary>
public override void Write(raksha.ProtoOutput _output) {
  // id is written even when it is 0, unlike the other header fields.
  _output.Write(1, this.id);
  if (this.type != 0) {
    _output.Write(2, (uint)this.type);
  }
  // IsNullOrEmpty treats null and "" the same, so both are omitted; a reader then keeps the
  // string.Empty initializer.
  if (!string.IsNullOrEmpty(this.authenticationTicket)) {
    _output.Write(3, this.authenticationTicket);
  }
  // false is not written; a reader that sees no key 6 keeps the field at false.
  if (this.simulateProductionMode != false) {
    _output.Write(6, this.simulateProductionMode);
  }
  if (!string.IsNullOrEmpty(this.appVersion)) {
    _output.Write(7, this.appVersion);
  }
  // A zero timestamp is omitted, so 0 and "absent" look the same to the reader.
  if (this.timestamp != 0L) {
    _output.Write(11, this.timestamp);
  }
  if (!string.IsNullOrEmpty(this.deviceUUID)) {
    _output.Write(12, this.deviceUUID);
  }
  // A null body writes nothing; a request with no body set carries only header keys.
  if (this.reqLogin != null) {
    _output.Write(102, this.reqLogin, true);
  }
  if (this.reqGetClidesByFacebook != null) {
    _output.Write(109, this.reqGetClidesByFacebook, true);
  }
  if (this.reqAllInOneLogin != null) {
    _output.Write(112, this.reqAllInOneLogin, true);
  }
  if (this.reqAttachFacebook != null) {
    _output.Write(800, this.reqAttachFacebook, true);
  }
  if (this.reqAttachGameCenter != null) {
    _output.Write(802, this.reqAttachGameCenter, true);
  }
  if (this.reqGetIdentity != null) {
    _output.Write(804, this.reqGetIdentity, true);
  }
  if (this.reqAttachDeviceCintaToken != null) {
    _output.Write(806, this.reqAttachDeviceCintaToken, true);
  }
  if (this.reqAttachGooglePlay != null) {
    _output.Write(807, this.reqAttachGooglePlay, true);
  }
  if (this.reqRecoverLogin != null) {
    _output.Write(808, this.reqRecoverLogin, true);
  }
  if (this.reqValidateAuthToken != null) {
    _output.Write(809, this.reqValidateAuthToken, true);
  }
}

}
/// <summary>
/// Reply envelope; UserService checks status against OK to choose between the command's
/// HandleResponse and HandleError.
/// </summary>
public class BaseResp : raksha.ProtoItem {
public int id;
/// <summary>
/// id and type have no DefaultValue attribute and Write emits both unconditionally.
/// </summary>
public ReqRepType type;
[global::System.ComponentModel.DefaultValueAttribute(ReqRepStatus.UnknownReqRepStatus)]
public ReqRepStatus status;
[global::System.ComponentModel.DefaultValueAttribute(0)]
public int errorCode;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string errorMessage = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespLogin respLogin;
[global::System.ComponentModel.DefaultValueAttribute(0)]
public int shard;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespAllInOneLogin respAllInOneLogin;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespGetClidesByFacebook respGetClidesByFacebook;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string clide = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespAttachFacebook respAttachFacebook;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespAttachGameCenter respAttachGameCenter;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespGetIdentity respGetIdentity;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespAttachDeviceCintaToken respAttachDeviceCintaToken;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespAttachGooglePlay respAttachGooglePlay;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespRecoverLogin respRecoverLogin;
[global::System.ComponentModel.DefaultValueAttribute(null)]
public RespValidateAuthToken respValidateAuthToken;

protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.id = _input.ReadInt();
      break;
    case 2:
      this.type = (ReqRepType)(int)_input.ReadUint();
      break;
    case 3:
      this.status = (ReqRepStatus)(int)_input.ReadUint();
      break;
    case 4:
      this.errorCode = _input.ReadInt();
      break;
    case 5:
      this.errorMessage = _input.ReadString();
      break;
    case 800:
      this.respAttachFacebook = (RespAttachFacebook)_input.ReadObject(typeof(RespAttachFacebook));
      break;
    case 102:
      this.respLogin = (RespLogin)_input.ReadObject(typeof(RespLogin));
      break;
    case 112:
      this.respAllInOneLogin = (RespAllInOneLogin)_input.ReadObject(typeof(RespAllInOneLogin));
      break;
    // The response body for this call uses key 306, while BaseReq uses 109 for its request
    // counterpart; each class keeps its own key table.
    case 306:
      this.respGetClidesByFacebook = (RespGetClidesByFacebook)_input.ReadObject(typeof(RespGetClidesByFacebook));
      break;
    case 802:
      this.respAttachGameCenter = (RespAttachGameCenter)_input.ReadObject(typeof(RespAttachGameCenter));
      break;
    case 804:
      this.respGetIdentity = (RespGetIdentity)_input.ReadObject(typeof(RespGetIdentity));
      break;
    case 806:
      this.respAttachDeviceCintaToken = (RespAttachDeviceCintaToken)_input.ReadObject(typeof(RespAttachDeviceCintaToken));
      break;
    case 807:
      this.respAttachGooglePlay = (RespAttachGooglePlay)_input.ReadObject(typeof(RespAttachGooglePlay));
      break;
    case 808:
      this.respRecoverLogin = (RespRecoverLogin)_input.ReadObject(typeof(RespRecoverLogin));
      break;
    case 809:
      this.respValidateAuthToken = (RespValidateAuthToken)_input.ReadObject(typeof(RespValidateAuthToken));
      break;
    case 8:
      this.shard = _input.ReadInt();
      break;
    case 10:
      this.clide = _input.ReadString();
      break;
    default:
      _input.Skip();
      break;
  }
}

public override void Write(raksha.ProtoOutput _output) {
  _output.Write(1, this.id);
  // type is written even when it is 0, unlike in BaseReq, where a zero type is skipped.
  _output.Write(2, (uint)this.type);
  if (this.status != 0) {
    _output.Write(3, (uint)this.status);
  }
  if (this.errorCode != 0) {
    _output.Write(4, this.errorCode);
  }
  if (!string.IsNullOrEmpty(this.errorMessage)) {
    _output.Write(5, this.errorMessage);
  }
  if (this.shard != 0) {
    _output.Write(8, this.shard);
  }
  if (!string.IsNullOrEmpty(this.clide)) {
    _output.Write(10, this.clide);
  }
  if (this.respLogin != null) {
    _output.Write(102, this.respLogin, true);
  }
  if (this.respAllInOneLogin != null) {
    _output.Write(112, this.respAllInOneLogin, true);
  }
  if (this.respGetClidesByFacebook != null) {
    _output.Write(306, this.respGetClidesByFacebook, true);
  }
  if (this.respAttachFacebook != null) {
    _output.Write(800, this.respAttachFacebook, true);
  }
  if (this.respAttachGameCenter != null) {
    _output.Write(802, this.respAttachGameCenter, true);
  }
  if (this.respGetIdentity != null) {
    _output.Write(804, this.respGetIdentity, true);
  }
  if (this.respAttachDeviceCintaToken != null) {
    _output.Write(806, this.respAttachDeviceCintaToken, true);
  }
  if (this.respAttachGooglePlay != null) {
    _output.Write(807, this.respAttachGooglePlay, true);
  }
  if (this.respRecoverLogin != null) {
    _output.Write(808, this.respRecoverLogin, true);
  }
  if (this.respValidateAuthToken != null) {
    _output.Write(809, this.respValidateAuthToken, true);
  }
}

}
/// <summary>
/// Pairs a facebookId (key 1) with a clide (key 2); either one is omitted when empty.
/// </summary>
public class FacebookClideTO : raksha.ProtoItem {
[global::System.ComponentModel.DefaultValueAttribute("")]
public string facebookId = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string clide = string.Empty;

protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.facebookId = _input.ReadString();
      break;
    case 2:
      this.clide = _input.ReadString();
      break;
    default:
      _input.Skip();
      break;
  }
}

public override void Write(raksha.ProtoOutput _output) {
  if (!string.IsNullOrEmpty(this.facebookId)) {
    _output.Write(1, this.facebookId);
  }
  if (!string.IsNullOrEmpty(this.clide)) {
    _output.Write(2, this.clide);
  }
}

}
/// <summary>
/// Verification record with fbId at key 1 and the verification string at key 2; both are omitted
/// when empty.
/// </summary>
public class FacebookVerification : raksha.ProtoItem {
[global::System.ComponentModel.DefaultValueAttribute("")]
public string fbId = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string verification = string.Empty;

protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.fbId = _input.ReadString();
      break;
    case 2:
      this.verification = _input.ReadString();
      break;
    default:
      _input.Skip();
      break;
  }
}

public override void Write(raksha.ProtoOutput _output) {
  if (!string.IsNullOrEmpty(this.fbId)) {
    _output.Write(1, this.fbId);
  }
  if (!string.IsNullOrEmpty(this.verification)) {
    _output.Write(2, this.verification);
  }
}

}
/// <summary>
/// Six fields at keys 1 to 6 in declaration order; all are skipped on write when empty or, for
/// timestamp, when 0.
/// </summary>
public class GameCenterVerification : raksha.ProtoItem {
[global::System.ComponentModel.DefaultValueAttribute("")]
public string playerId = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string bundleId = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string publicKeyUrl = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute(0L)]
public long timestamp;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string signature = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string salt = string.Empty;

protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.playerId = _input.ReadString();
      break;
    case 2:
      this.bundleId = _input.ReadString();
      break;
    case 3:
      this.publicKeyUrl = _input.ReadString();
      break;
    case 4:
      this.timestamp = _input.ReadLong();
      break;
    case 5:
      this.signature = _input.ReadString();
      break;
    case 6:
      this.salt = _input.ReadString();
      break;
    default:
      _input.Skip();
      break;
  }
}

public override void Write(raksha.ProtoOutput _output) {
  if (!string.IsNullOrEmpty(this.playerId)) {
    _output.Write(1, this.playerId);
  }
  if (!string.IsNullOrEmpty(this.bundleId)) {
    _output.Write(2, this.bundleId);
  }
  if (!string.IsNullOrEmpty(this.publicKeyUrl)) {
    _output.Write(3, this.publicKeyUrl);
  }
  if (this.timestamp != 0L) {
    _output.Write(4, this.timestamp);
  }
  if (!string.IsNullOrEmpty(this.signature)) {
    _output.Write(5, this.signature);
  }
  if (!string.IsNullOrEmpty(this.salt)) {
    _output.Write(6, this.salt);
  }
}

}
/// <summary>
/// Same shape as FacebookVerification: googleId at key 1 and the verification string at key 2.
/// </summary>
public class GooglePlayVerification : raksha.ProtoItem {
[global::System.ComponentModel.DefaultValueAttribute("")]
public string googleId = string.Empty;
[global::System.ComponentModel.DefaultValueAttribute("")]
public string verification = string.Empty;

protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.googleId = _input.ReadString();
      break;
    case 2:
      this.verification = _input.ReadString();
      break;
    default:
      _input.Skip();
      break;
  }
}

public override void Write(raksha.ProtoOutput _output) {
  if (!string.IsNullOrEmpty(this.googleId)) {
    _output.Write(1, this.googleId);
  }
  if (!string.IsNullOrEmpty(this.verification)) {
    _output.Write(2, this.verification);
  }
}

}
/// <summary>
/// Single-field record; clide carries no DefaultValue attribute.
/// </summary>
public class IdentityTO : raksha.ProtoItem {
public string clide = string.Empty;

protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.clide = _input.ReadString();
      break;
    default:
      _input.Skip();
      break;
  }
}

public override void Write(raksha.ProtoOutput _output) {
  // Written unconditionally, including when clide is empty.
  _output.Write(1, this.clide);
}

}
/// <summary>
/// type starts at LoginBy.UNKNOWN rather than relying on the enum's zero value.
/// </summary>
public class LoginConflict : raksha.ProtoItem {
public LoginBy type = LoginBy.UNKNOWN;
public string clide = string.Empty;

protected override void ReadKey(int _key, raksha.ProtoInput _input) {
  switch (_key) {
    case 1:
      this.type = (LoginBy)(int)_input.ReadUint();
      break;
    case 2:
      this.clide = _input.ReadString();
      break;
    default:
      _input.Skip();
      break;
  }
}

public override void Write(raksha.ProtoOutput _output) {
  // Both fields are written even at their initial values, so a reader always receives keys 1 and
  // 2.
  _output.Write(1, (uint)this.type);
  _output.Write(2, this.clide);
}

}
}
