using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.torvinex.alliances.commands;
using com.torvinex.alliances.notifications;
using com.torvinex.alliances.model;
using com.torvinex.alliances.rpc;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// The player's alliance: the alliance the player is in and the one the player asked to join (as
/// sync tells, then as the player's own actions change them), and the alliance actions, each a
/// command of the alliance service whose result becomes the profile's alliance events. While the
/// player is in an alliance or asked to join one, the player follows the alliance's notifications
/// (its topic is the alliance's id), which change the player's alliance as they tell.
/// </summary>
public class PlayerAlliance
{
    private const int SearchResults = 20;

    private readonly PlayerProfile profile;

    public PlayerAlliance(PlayerProfile profile)
    {
        this.profile = profile;
        profile.EventBus.AddListener<GotMyAlliance>(e => Follow(MyAlliance = e.alliance));
        profile.EventBus.AddListener<GotRequestedAlliance>(e => Follow(RequestedAlliance = e.alliance));
    }

    /// <summary>The alliance topics each notification manager follows.</summary>
    private static readonly ConditionalWeakTable<NotificationManager, HashSet<string>> followed = new ConditionalWeakTable<NotificationManager, HashSet<string>>();

    public void FollowNotifications()
    {
        Follow(MyAlliance);
        Follow(RequestedAlliance);
    }

    /// <summary>Adds the alliance's topic, once, with a handler per alliance notification; each handler acts on the current player's alliance.</summary>
    private static void Follow(Alliance alliance)
    {
        var notifications = App.Instance.Notifications;
        if (alliance == null || string.IsNullOrEmpty(alliance.Id) || notifications == null || !followed.GetOrCreateValue(notifications).Add(alliance.Id))
        {
            return;
        }
        var topic = notifications.AddTopic(alliance.Id);
        string id = alliance.Id;
        On<AllianceMembershipRequestNotification>(topic, (a, n) => a.OnRequested(id, n.player));
        On<AllianceMembershipAcceptedNotification>(topic, (a, n) => a.OnAccepted(id, n.player));
        On<AllianceMembershipRejectedNotification>(topic, (a, n) => a.OnRejected(id, n.player));
        On<AllianceMembershipCancelledNotification>(topic, (a, n) => a.WithMine(id, mine => mine.RemoveMembershipRequest(n.player.clide)));
        On<PlayerJoinedAllianceNotification>(topic, (a, n) => a.WithMine(id, mine => mine.AddOrUpdateMember(n.player)));
        On<PlayerInfoUpdatedNotification>(topic, (a, n) => a.WithMine(id, mine => mine.AddOrUpdateMember(n.player)));
        On<PlayerLeftAllianceNotification>(topic, (a, n) => a.OnLeft(id, n.player));
        On<PlayerKickedNotification>(topic, (a, n) => a.OnLeft(id, n.kicked));
        On<AllianceInfoUpdatedNotification>(topic, (a, n) => a.WithMine(id, mine => mine.PopulateFromTO(n.alliance)));
        topic.Register<com.torvinex.common.notification.model.Notification.UnknownSubType>(n => Logger.WarnCh("Alliance", "Skipped a notification of an unknown kind on", id));
    }

    private static void On<T>(NotificationTopic topic, Action<PlayerAlliance, T> handle) where T : com.torvinex.common.notification.model.Notification
    {
        topic.Register<T>(n =>
        {
            Logger.InfoCh("Alliance", "Notification", typeof(T).Name, "on", topic.Id);
            handle(App.Instance.Profile.Alliance, n);
        });
    }

    /// <summary>Changes the player's own alliance, when it is that one, and tells the screens.</summary>
    private void WithMine(string allianceId, Action<Alliance> change)
    {
        if (MyAlliance != null && MyAlliance.Id == allianceId)
        {
            change(MyAlliance);
            profile.EventBus.Fire(new AllianceChanged());
        }
    }

    private void OnRequested(string allianceId, AllianceMemberDataTO player)
    {
        WithMine(allianceId, mine =>
        {
            var request = new AllianceMembershipRequest();
            request.PopulateFromTO(new AllianceMembershipRequestTO { allianceId = allianceId, player = player, state = AllianceMembershipRequestState.Requested });
            mine.AddMembershipRequest(request);
        });
    }

    /// <summary>The player's request was accepted: the player is a member; for the leader the request became a member.</summary>
    private void OnAccepted(string allianceId, AllianceMemberTO player)
    {
        if (player.data.clide == profile.GetServerOrLocalClide() && RequestedAlliance != null && RequestedAlliance.Id == allianceId)
        {
            MyAlliance = RequestedAlliance;
            RequestedAlliance = null;
            MyMember = MyAlliance.AddOrUpdateMember(player);
            profile.EventBus.Fire(new AllianceJoined());
            return;
        }
        WithMine(allianceId, mine =>
        {
            mine.RemoveMembershipRequest(player.data.clide);
            mine.AddOrUpdateMember(player);
        });
    }

    private void OnRejected(string allianceId, AllianceMemberDataTO player)
    {
        if (player.clide == profile.GetServerOrLocalClide() && RequestedAlliance != null && RequestedAlliance.Id == allianceId)
        {
            RequestedAlliance = null;
            profile.EventBus.Fire(new AllianceCancelledJoinRequest());
            return;
        }
        WithMine(allianceId, mine => mine.RemoveMembershipRequest(player.clide));
    }

    /// <summary>A member left or was kicked: the player, when it is the player, is in no alliance any more.</summary>
    private void OnLeft(string allianceId, AllianceMemberTO player)
    {
        if (player.data.clide == profile.GetServerOrLocalClide() && MyAlliance != null && MyAlliance.Id == allianceId)
        {
            MyAlliance = null;
            MyMember = null;
            profile.EventBus.Fire(new AllianceChanged());
            return;
        }
        WithMine(allianceId, mine => mine.RemoveMember(player.data.clide));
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
            Follow(alliance);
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
                    Follow(alliance);
                    profile.EventBus.Fire(new AllianceJoined());
                    break;
                case JoinAllianceResult.WaitingApproval:
                    RequestedAlliance = alliance;
                    Follow(alliance);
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
            Follow(MyAlliance);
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
