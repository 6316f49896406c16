using System;
using com.torvinex.alliances.commands;
using com.torvinex.alliances.model;
using com.torvinex.alliances.rpc;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// The player's alliance: the alliance the player is in and the one the player asked to join (as
/// sync tells, then as the player's own actions change them), and the alliance actions, each a
/// command of the alliance service whose result becomes the profile's alliance events.
/// </summary>
public class PlayerAlliance
{
    private const int SearchResults = 20;

    private readonly PlayerProfile profile;

    public PlayerAlliance(PlayerProfile profile)
    {
        this.profile = profile;
        profile.EventBus.AddListener<GotMyAlliance>(e => MyAlliance = e.alliance);
        profile.EventBus.AddListener<GotRequestedAlliance>(e => RequestedAlliance = e.alliance);
    }

    public Alliance MyAlliance { get; private set; }

    public Alliance RequestedAlliance { get; private set; }

    /// <summary>The player's place in MyAlliance (role and data), once the alliance is loaded or joined.</summary>
    public AllianceMember MyMember { get; private set; }

    public bool IsLeader
    {
        get { return MyMember != null && MyMember.Role == AllianceRole.Owner; }
    }

    private static void Queue(com.torvinex.rpc.IAuditCommand command)
    {
        App.Instance.Network.ConnectionProvider.AllianceService.Queue(command);
    }

    /// <summary>The player as an alliance member: name, picture, level and high score.</summary>
    private AllianceMember NewMember()
    {
        return new AllianceMember
        {
            Clide = profile.GetServerOrLocalClide(),
            Name = profile.Name,
            CustomData = new PangolinAllianceMemberDataTO
            {
                level = profile.Resources.Level,
                highscore = profile.Stats.Get(StatType.HighScore, StatScopeType.Global),
                avatar = profile.ProfileImage
            }
        };
    }

    public void StartFindRecommendedAlliances(Action<Alliance[]> onSuccess, AllianceCommandErrorHandle onError)
    {
        Queue(new GetAllianceRecommendationsCommand<Alliance>(onSuccess, onError));
    }

    public void Search(string text, Action<Alliance[]> onSuccess, AllianceCommandErrorHandle onError)
    {
        Queue(new SearchAlliancesCommand<Alliance>(text, SearchResults, 0, onSuccess, onError));
    }

    /// <summary>Creates an alliance led by the player, which others join by request, for the configured cost.</summary>
    public void Create(string name, string description, AllianceCommandErrorHandle onError)
    {
        var cost = GameConfigHandler.Instance.Data.AllianceConfig.createAllianceCost;
        if (!profile.Resources.CanAfford(cost))
        {
            onError(0, "alliance-cantafford");
            return;
        }
        var alliance = new Alliance { Data = new AllianceDataTO { name = name, description = description }, Type = AllianceType.ByRequest };
        var member = NewMember();
        member.Role = AllianceRole.Owner;
        Queue(new CreateAllianceCommand(alliance, member, member.PopulateToTO().data, () =>
        {
            profile.Resources.Spend(cost);
            profile.MarkDirty();
            MyAlliance = alliance;
            MyMember = member;
            RequestedAlliance = null;
            profile.EventBus.Fire(new AllianceCreated());
        }, onError));
    }

    /// <summary>Joins the alliance, or asks its leader to let the player in.</summary>
    public void Join(Alliance alliance, AllianceCommandErrorHandle onError)
    {
        var member = NewMember();
        Queue(new JoinAllianceRequestCommand(alliance, member, result =>
        {
            switch (result)
            {
                case JoinAllianceResult.Joined:
                    MyAlliance = alliance;
                    MyMember = member;
                    RequestedAlliance = null;
                    profile.EventBus.Fire(new AllianceJoined());
                    break;
                case JoinAllianceResult.WaitingApproval:
                    RequestedAlliance = alliance;
                    profile.EventBus.Fire(new AllianceRequestedJoin { alliance = alliance });
                    break;
                default:
                    onError((int)result, "alliance-join-" + result);
                    break;
            }
        }, onError));
    }

    public void CancelJoinRequest(AllianceCommandErrorHandle onError)
    {
        Queue(new CancelJoinAllianceCommand(RequestedAlliance, () =>
        {
            RequestedAlliance = null;
            profile.EventBus.Fire(new AllianceCancelledJoinRequest());
        }, onError));
    }

    /// <summary>Loads the player's own membership: the alliance and the player's place in it.</summary>
    public void LoadMyAlliance(Action onLoaded)
    {
        var alliance = new Alliance();
        var member = new AllianceMember();
        GetAllianceMembershipCommand command = null;
        command = new GetAllianceMembershipCommand(alliance, member, () =>
        {
            MyAlliance = command.LoadedAlliance ? alliance : null;
            MyMember = command.LoadedAlliance ? member : null;
            onLoaded();
        });
        Queue(command);
    }

    public void LoadMembers(Alliance alliance, Action onLoaded, AllianceCommandErrorHandle onError)
    {
        Queue(new GetAllianceMembersCommand(alliance, onLoaded, onError));
    }

    /// <summary>The leader's list of requests to join the player's alliance.</summary>
    public void LoadJoinRequests(Action onLoaded, AllianceCommandErrorHandle onError)
    {
        Queue(new GetAllianceMembershipRequestsCommand(MyAlliance, null, alliance => onLoaded(), onError));
    }

    /// <summary>Lets the player of the request in; the members are loaded again, as the answer does not bring the new one.</summary>
    public void Accept(AllianceMembershipRequest request, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new AcceptJoinAllianceCommand(request, result => LoadMembers(MyAlliance, onDone, onError), onError));
    }

    public void Reject(AllianceMembershipRequest request, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new RejectJoinAllianceCommand(request, result => onDone(), onError));
    }

    public void Kick(AllianceMember member, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new KickAllianceMemberCommand(MyAlliance, member, onDone, onError));
    }

    public void Leave(Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new LeaveAllianceCommand(MyAlliance, MyMember ?? NewMember(), () =>
        {
            MyAlliance = null;
            MyMember = null;
            onDone();
        }, onError));
    }

    public void UpdateName(string name, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new UpdateAllianceDataNameCommand(name, MyAlliance, onDone, onError));
    }

    public void UpdateDescription(string description, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new UpdateAllianceDataDescriptionCommand(description, MyAlliance, onDone, onError));
    }

    public void UpdateCountry(string country, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new UpdateAllianceDataCountryCommand(country, MyAlliance, onDone, onError));
    }

    public void UpdateLanguage(string language, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new UpdateAllianceDataLangCommand(language, MyAlliance, onDone, onError));
    }

    public void UpdateTopic(string topic, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new UpdateAllianceDataTopicCommand(topic, MyAlliance, onDone, onError));
    }

    public void UpdateCustomData(PangolinAllianceDataTO data, Action onDone, AllianceCommandErrorHandle onError)
    {
        Queue(new UpdateAllianceCustomDataCommand(data, MyAlliance, onDone, onError));
    }

    /// <summary>Sends the player's current name, picture, level and high score as the player's member data.</summary>
    public void UpdateMyData(Action onDone, AllianceCommandErrorHandle onError)
    {
        var member = NewMember();
        member.Role = MyMember != null ? MyMember.Role : AllianceRole.User;
        Queue(new UpdatePlayerDataCommand(member, () =>
        {
            if (MyMember != null)
            {
                MyMember.PopulateFromTO(member.PopulateToTO());
            }
            onDone();
        }, onError));
    }
}
