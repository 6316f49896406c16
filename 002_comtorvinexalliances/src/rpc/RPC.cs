using System.ComponentModel;
using raksha;

namespace com.torvinex.alliances.rpc
{
    /// <summary>
    /// Accepts a pending join request from the player given by clide into the given group. Both
    /// strings are always sent, even when empty.
    /// </summary>
    public class AcceptJoinAllianceRequest : ProtoItem
    {
        public string allianceId = string.Empty;
        public string clide = string.Empty;

        public AcceptJoinAllianceRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    return;
                case 2:
                    clide = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            _output.Write(2, clide);
        }
    }

    /// <summary>
    /// The result is always written, and 0 is sent when it was never set. The membership and group
    /// are optional and come back null when absent.
    /// </summary>
    public class AcceptJoinAllianceResponse : ProtoItem
    {
        public AcceptJoinAllianceResult result;
        [DefaultValue(null)]
        public model.AllianceMemberTO membership;
        [DefaultValue(null)]
        public model.AllianceTO alliance;

        public AcceptJoinAllianceResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    // The unsigned value is cast to the enum without a range check.
                    result = (AcceptJoinAllianceResult) _input.ReadUint();
                    return;
                case 2:
                    membership = (model.AllianceMemberTO) _input.ReadObject(typeof(model.AllianceMemberTO));
                    return;
                case 3:
                    alliance = (model.AllianceTO) _input.ReadObject(typeof(model.AllianceTO));
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, (uint)result);
            if (membership != null) _output.Write(2, membership, true);
            if (alliance != null) _output.Write(3, alliance, true);
        }
    }

    /// <summary>
    /// Withdraws the caller's own join request. The request holds only field 1, and anything else
    /// is skipped.
    /// </summary>
    public class CancelJoinAllianceRequest : ProtoItem
    {
        public string allianceId = string.Empty;

        public CancelJoinAllianceRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                allianceId = _input.ReadString();
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
        }
    }

    /// <summary>
    /// Holds only the result code; any other field is skipped on read.
    /// </summary>
    public class CancelJoinAllianceResponse : ProtoItem
    {
        public CancelJoinAllianceResult result;

        public CancelJoinAllianceResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                result = (CancelJoinAllianceResult) _input.ReadUint();
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, (uint)result);
        }
    }

    /// <summary>
    /// Creates a group. The player and data fields are left out when null; the type is always sent,
    /// so 0 goes out when it was never set.
    /// </summary>
    public class CreateAllianceRequest : ProtoItem
    {
        [DefaultValue(null)]
        public model.AllianceMemberDataTO player;
        public model.AllianceType type;
        [DefaultValue(null)]
        public model.AllianceDataTO data;

        public CreateAllianceRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    player = (model.AllianceMemberDataTO) _input.ReadObject(typeof(model.AllianceMemberDataTO));
                    return;
                case 2:
                    type = (model.AllianceType) _input.ReadUint();
                    return;
                case 3:
                    data = (model.AllianceDataTO) _input.ReadObject(typeof(model.AllianceDataTO));
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (player != null) _output.Write(1, player, true);
            _output.Write(2, (uint)type);
            if (data != null) _output.Write(3, data, true);
        }
    }

    /// <summary>
    /// The alliance stays null when field 1 is missing.
    /// </summary>
    public class CreateAllianceResponse : ProtoItem
    {
        [DefaultValue(null)]
        public model.AllianceTO alliance;

        public CreateAllianceResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                alliance = (model.AllianceTO) _input.ReadObject(typeof(model.AllianceTO));
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (alliance != null) _output.Write(1, alliance, true);
        }
    }

    /// <summary>
    /// Carries no fields; the server works out the caller. Every incoming field is skipped.
    /// </summary>
    public class GetAllianceMembershipRequest : ProtoItem
    {
        public GetAllianceMembershipRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
        }
    }

    /// <summary>
    /// Lists pending join requests page by page. An empty pageToken is not sent and asks for the
    /// first page.
    /// </summary>
    public class GetAllianceMembershipRequestsRequest : ProtoItem
    {
        public string allianceId = string.Empty;
        [DefaultValue("")]
        public string pageToken = string.Empty;

        public GetAllianceMembershipRequestsRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    return;
                case 2:
                    pageToken = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            if (!string.IsNullOrEmpty(pageToken)) _output.Write(2, pageToken);
        }
    }

    /// <summary>
    /// The requests array starts empty rather than null, so callers can iterate it without a null
    /// check.
    /// </summary>
    public class GetAllianceMembershipRequestsResponse : ProtoItem
    {
        public model.AllianceMembershipRequestTO[] requests = new model.AllianceMembershipRequestTO[0];
        [DefaultValue("")]
        public string nextPageToken = string.Empty;

        public GetAllianceMembershipRequestsResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    // Replaces the whole array with what field 1 holds; pages are not appended
                    // here.
                    requests = (model.AllianceMembershipRequestTO[]) _input.ReadObjects(typeof(model.AllianceMembershipRequestTO));
                    return;
                case 2:
                    nextPageToken = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (requests != null) _output.Write(1, requests);
            // An empty nextPageToken is not sent, and it reads back as empty, which marks the last
            // page.
            if (!string.IsNullOrEmpty(nextPageToken)) _output.Write(2, nextPageToken);
        }
    }

    /// <summary>
    /// Both fields are null when absent, which happens when the caller belongs to no group.
    /// </summary>
    public class GetAllianceMembershipResponse : ProtoItem
    {
        [DefaultValue(null)]
        public model.AllianceMemberTO member;
        [DefaultValue(null)]
        public model.AllianceTO alliance;


        public GetAllianceMembershipResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    member = (model.AllianceMemberTO) _input.ReadObject(typeof(model.AllianceMemberTO));
                    return;
                case 2:
                    alliance = (model.AllianceTO) _input.ReadObject(typeof(model.AllianceTO));
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (member != null) _output.Write(1, member, true);
            if (alliance != null) _output.Write(2, alliance, true);
        }
    }

    /// <summary>
    /// Lists group members page by page. Leaving pageToken empty omits field 2 and asks for the
    /// first page.
    /// </summary>
    public class GetAllianceMembersRequest : ProtoItem
    {
        public string allianceId = string.Empty;
        [DefaultValue("")]
        public string pageToken = string.Empty;

        public GetAllianceMembersRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    return;
                case 2:
                    pageToken = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            if (!string.IsNullOrEmpty(pageToken)) _output.Write(2, pageToken);
        }
    }

    /// <summary>
    /// members starts as an empty array. An empty nextPageToken is not sent and means there are no
    /// more pages.
    /// </summary>
    public class GetAllianceMembersResponse : ProtoItem
    {
        public model.AllianceMemberTO[] members = new model.AllianceMemberTO[0];
        [DefaultValue("")]
        public string nextPageToken = string.Empty;

        public GetAllianceMembersResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    // A page replaces the array instead of adding to it; the caller collects pages
                    // across calls.
                    members = (model.AllianceMemberTO[]) _input.ReadObjects(typeof(model.AllianceMemberTO));
                    return;
                case 2:
                    nextPageToken = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (members != null) _output.Write(1, members);
            if (!string.IsNullOrEmpty(nextPageToken)) _output.Write(2, nextPageToken);
        }
    }

    /// <summary>
    /// Carries no fields. All input is skipped.
    /// </summary>
    public class GetAllianceRecommendationsRequest : ProtoItem
    {
        public GetAllianceRecommendationsRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
        }
    }

    /// <summary>
    /// Holds the recommended groups and defaults to an empty array. A null array is not written and
    /// reads back as the empty default.
    /// </summary>
    public class GetAllianceRecommendationsResponse : ProtoItem
    {
        public model.AllianceTO[] alliances = new model.AllianceTO[0];

        public GetAllianceRecommendationsResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                alliances = (model.AllianceTO[]) _input.ReadObjects(typeof(model.AllianceTO));
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (alliances != null) _output.Write(1, alliances);
        }
    }

    /// <summary>
    /// Asks for one group by id. The id is always sent.
    /// </summary>
    public class GetAllianceRequest : ProtoItem
    {
        public string allianceId = string.Empty;

        public GetAllianceRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                allianceId = _input.ReadString();
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
        }
    }

    /// <summary>
    /// The alliance stays null when the response has no field 1.
    /// </summary>
    public class GetAllianceResponse : ProtoItem
    {
        [DefaultValue(null)]
        public model.AllianceTO alliance;

        public GetAllianceResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                alliance = (model.AllianceTO) _input.ReadObject(typeof(model.AllianceTO));
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (alliance != null) _output.Write(1, alliance, true);
        }
    }

    /// <summary>
    /// The player is optional and left out when null. The allianceId is always sent.
    /// </summary>
    public class JoinAllianceRequest : ProtoItem
    {
        public string allianceId = string.Empty;
        [DefaultValue(null)]
        public model.AllianceMemberDataTO player;

        public JoinAllianceRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    return;
                case 2:
                    player = (model.AllianceMemberDataTO) _input.ReadObject(typeof(model.AllianceMemberDataTO));
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            if (player != null) _output.Write(2, player, true);
        }
    }

    /// <summary>
    /// Same layout as AcceptJoinAllianceResponse. The result is always written; membership and
    /// alliance are left out when null.
    /// </summary>
    public class JoinAllianceResponse : ProtoItem
    {
        public JoinAllianceResult result;
        [DefaultValue(null)]
        public model.AllianceMemberTO membership;
        [DefaultValue(null)]
        public model.AllianceTO alliance;


        public JoinAllianceResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    result = (JoinAllianceResult) _input.ReadUint();
                    return;
                case 2:
                    membership = (model.AllianceMemberTO) _input.ReadObject(typeof(model.AllianceMemberTO));
                    return;
                case 3:
                    alliance = (model.AllianceTO) _input.ReadObject(typeof(model.AllianceTO));
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, (uint)result);
            if (membership != null) _output.Write(2, membership, true);
            if (alliance != null) _output.Write(3, alliance, true);
        }
    }

    /// <summary>
    /// Removes the member given by clide from the group. Both fields are always sent.
    /// </summary>
    public class KickAllianceMemberRequest : ProtoItem
    {
        public string allianceId = string.Empty;
        public string clide = string.Empty;

        public KickAllianceMemberRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    return;
                case 2:
                    clide = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            _output.Write(2, clide);
        }
    }

    /// <summary>
    /// Returns the updated group. It is null when field 1 is absent.
    /// </summary>
    public class KickAllianceMemberResponse : ProtoItem
    {
        [DefaultValue(null)]
        public model.AllianceTO alliance;

        public KickAllianceMemberResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                alliance = (model.AllianceTO) _input.ReadObject(typeof(model.AllianceTO));
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (alliance != null) _output.Write(1, alliance, true);
        }
    }

    /// <summary>
    /// Only the group id is sent; any other field is skipped.
    /// </summary>
    public class LeaveAllianceRequest : ProtoItem
    {
        public string allianceId = string.Empty;

        public LeaveAllianceRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_key == 1)
            {
                allianceId = _input.ReadString();
                return;
            }

            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
        }
    }

    /// <summary>
    /// Carries no fields. Success is shown only by the call completing.
    /// </summary>
    public class LeaveAllianceResponse : ProtoItem
    {
        public LeaveAllianceResponse() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            _input.Skip();
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
        }
    }

    /// <summary>
    /// Turns down a pending join request. It is laid out like the accept request, with both strings
    /// always sent.
    /// </summary>
    public class RejectJoinAllianceRequest : ProtoItem
    {
        public string allianceId = string.Empty;
        public string clide = string.Empty;

        public RejectJoinAllianceRequest() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    return;
                case 2:
                    clide = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            _output.Write(2, clide);
        }
    }
}
