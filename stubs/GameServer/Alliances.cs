// Stand-in for the game server's alliance service ("allianceservice"): a plain replacement, not a
// rebuild. It answers the client's own alliance requests (com.torvinex.alliances.rpc) from what it
// keeps in memory: the alliances ("alliance-N") with their members in the order they joined and
// their pending join requests, the alliance of each player, and the one alliance each player asked
// to join. An open alliance takes a player at once; any other waits for its owner to accept or
// reject. Only the owner may accept, reject, list the join requests, kick, or change the alliance's
// data; when the owner leaves, the member who joined first after them becomes the owner, and an
// alliance left with no members is closed. A refused request gets an RpcError: NotFound (no such
// alliance, member or membership), Forbidden (not the owner), Conflict (already in an alliance).
// Each change puts the matching alliance notification (com.torvinex.alliances.notifications) on the
// alliance's topic, whose id is the alliance's id (Notifications.cs stores and pushes it): a player
// joined, asked to join, was accepted, rejected, cancelled their request (or gave it up by creating,
// joining or asking to join another alliance), was kicked or left, and the alliance's or a member's
// data changed.
// Left out: paging of members and requests (one page, no next token), activity times, remembering
// rejected requests, a notification for the new owner when the owner leaves.
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.alliances.model;
using com.torvinex.alliances.notifications;
using com.torvinex.alliances.rpc;
using com.torvinex.rpc;
using raksha;
using AllianceRpcType = com.torvinex.alliances.headers.RpcType;

namespace GameServer
{
    public partial class Server
    {
        public const int Forbidden = 403;
        public const int Conflict = 409;
        public const int MaxAllianceMembers = 50;
        public const int AllianceRecommendations = 5;

        private class AllianceRecord
        {
            public AllianceTO To;
            public readonly List<AllianceMemberTO> Members = new List<AllianceMemberTO>();
            public readonly List<AllianceMembershipRequestTO> Requests = new List<AllianceMembershipRequestTO>();

            public AllianceMemberTO Member(string clide)
            {
                return Members.FirstOrDefault(m => m.data.clide == clide);
            }
        }

        /// <summary>Why a request was refused: answered as the response's RpcError.</summary>
        private class Refusal : Exception
        {
            public readonly int Code;

            public Refusal(int code, string message) : base(message)
            {
                Code = code;
            }
        }

        private readonly List<AllianceRecord> alliances = new List<AllianceRecord>();
        private readonly Dictionary<string, string> allianceOfPlayer = new Dictionary<string, string>();
        private readonly Dictionary<string, string> requestOfPlayer = new Dictionary<string, string>();
        private int nextAlliance;

        private BatchResponse HandleAlliances(string clide, BatchRequest batch)
        {
            return AnswerBatch(batch, request => HandleAllianceRequest(clide, (AllianceRpcType)request.rpcType, request.body), "cannot handle alliance request type ",
                new com.torvinex.alliances.headers.ResponseHeader().ToBytes(), new com.torvinex.alliances.headers.BatchResponseHeader().ToBytes());
        }

        private ProtoItem HandleAllianceRequest(string clide, AllianceRpcType type, byte[] body)
        {
            switch (type)
            {
                case AllianceRpcType.CreateAlliance:
                    return CreateAlliance(clide, ProtoItem.FromBytes<CreateAllianceRequest>(body));
                case AllianceRpcType.GetAlliance:
                    return new GetAllianceResponse { alliance = FindAlliance(ProtoItem.FromBytes<GetAllianceRequest>(body).allianceId).To };
                case AllianceRpcType.GetAllianceMembers:
                    return new GetAllianceMembersResponse { members = FindAlliance(ProtoItem.FromBytes<GetAllianceMembersRequest>(body).allianceId).Members.ToArray() };
                case AllianceRpcType.JoinAllianceRequest:
                    return JoinAlliance(clide, ProtoItem.FromBytes<JoinAllianceRequest>(body));
                case AllianceRpcType.LeaveAlliance:
                    return LeaveAlliance(clide, ProtoItem.FromBytes<LeaveAllianceRequest>(body));
                case AllianceRpcType.GetAllianceMembership:
                    return new GetAllianceMembershipResponse { member = MemberOf(clide), alliance = AllianceOf(clide) };
                case AllianceRpcType.CancelJoinAllianceRequest:
                    return CancelJoinRequest(clide, ProtoItem.FromBytes<CancelJoinAllianceRequest>(body));
                case AllianceRpcType.AcceptJoinAllianceRequest:
                    return AcceptJoinRequest(clide, ProtoItem.FromBytes<AcceptJoinAllianceRequest>(body));
                case AllianceRpcType.RejectJoinAllianceRequest:
                    return RejectJoinRequest(clide, ProtoItem.FromBytes<RejectJoinAllianceRequest>(body));
                case AllianceRpcType.GetAllianceMembershipRequests:
                    var owned = OwnedAlliance(clide, ProtoItem.FromBytes<GetAllianceMembershipRequestsRequest>(body).allianceId, "see its join requests");
                    return new GetAllianceMembershipRequestsResponse { requests = owned.Requests.ToArray() };
                case AllianceRpcType.SearchAlliances:
                    var search = ProtoItem.FromBytes<SearchAlliancesRequest>(body);
                    var text = search.text ?? string.Empty;
                    var found = alliances.Where(a => a.To.data.name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                    return new SearchAlliancesResponse { alliances = found.Skip(search.offset).Take(search.count).Select(a => a.To).ToArray() };
                case AllianceRpcType.GetAllianceRecommendations:
                    return new GetAllianceRecommendationsResponse { alliances = Recommendations(clide) };
                case AllianceRpcType.UpdateAllianceCustomData:
                    var custom = ProtoItem.FromBytes<UpdateAllianceCustomDataRequest>(body);
                    return UpdateAllianceData(clide, custom.allianceId, "custom data", d => d.customData = custom.data);
                case AllianceRpcType.UpdateAllianceCountry:
                    var country = ProtoItem.FromBytes<UpdateAllianceCountryRequest>(body);
                    return UpdateAllianceData(clide, country.allianceId, "country", d => d.country = country.data ?? string.Empty);
                case AllianceRpcType.UpdateAllianceDescription:
                    var description = ProtoItem.FromBytes<UpdateAllianceDescriptionRequest>(body);
                    return UpdateAllianceData(clide, description.allianceId, "description", d => d.description = description.data ?? string.Empty);
                case AllianceRpcType.UpdateAllianceLang:
                    var lang = ProtoItem.FromBytes<UpdateAllianceLangRequest>(body);
                    return UpdateAllianceData(clide, lang.allianceId, "language", d => d.lang = lang.data ?? string.Empty);
                case AllianceRpcType.UpdateAllianceName:
                    var name = ProtoItem.FromBytes<UpdateAllianceNameRequest>(body);
                    return UpdateAllianceData(clide, name.allianceId, "name", d => d.name = name.data ?? string.Empty);
                case AllianceRpcType.UpdateAllianceTopic:
                    var topic = ProtoItem.FromBytes<UpdateAllianceTopicRequest>(body);
                    return UpdateAllianceData(clide, topic.allianceId, "topic", d => d.topic = topic.data ?? string.Empty);
                case AllianceRpcType.UpdatePlayerData:
                    return UpdatePlayerData(clide, ProtoItem.FromBytes<UpdatePlayerDataRequest>(body));
                case AllianceRpcType.KickAllianceMember:
                    return KickMember(clide, ProtoItem.FromBytes<KickAllianceMemberRequest>(body));
                default:
                    return null;
            }
        }

        /// <summary>The alliance the player is in, or null.</summary>
        private AllianceTO AllianceOf(string clide)
        {
            var alliance = MyAlliance(clide);
            return alliance != null ? alliance.To : null;
        }

        /// <summary>The alliance the player asked to join and that has not answered yet, or null.</summary>
        private AllianceTO RequestedAllianceOf(string clide)
        {
            string id;
            return requestOfPlayer.TryGetValue(clide, out id) ? alliances.First(a => a.To.id == id).To : null;
        }

        /// <summary>The player's place in their alliance, or null.</summary>
        private AllianceMemberTO MemberOf(string clide)
        {
            var alliance = MyAlliance(clide);
            return alliance != null ? alliance.Member(clide) : null;
        }

        private AllianceRecord MyAlliance(string clide)
        {
            string id;
            return allianceOfPlayer.TryGetValue(clide, out id) ? alliances.First(a => a.To.id == id) : null;
        }

        private AllianceRecord FindAlliance(string allianceId)
        {
            var alliance = alliances.FirstOrDefault(a => a.To.id == allianceId);
            if (alliance == null) throw new Refusal(NotFound, "no alliance " + allianceId);
            return alliance;
        }

        /// <summary>The alliance, when the player is its owner.</summary>
        private AllianceRecord OwnedAlliance(string clide, string allianceId, string what)
        {
            var alliance = FindAlliance(allianceId);
            var member = alliance.Member(clide);
            if (member == null || member.role != AllianceRole.Owner)
            {
                throw new Refusal(Forbidden, "only the owner of " + allianceId + " may " + what);
            }
            return alliance;
        }

        private void RefuseIfInAlliance(string clide)
        {
            string id;
            if (allianceOfPlayer.TryGetValue(clide, out id)) throw new Refusal(Conflict, clide + " is already in an alliance (" + id + ")");
        }

        /// <summary>The data the player sent, with the player's own id (and the profile's name when none is given).</summary>
        private AllianceMemberDataTO MemberData(string clide, AllianceMemberDataTO data)
        {
            data = data ?? new AllianceMemberDataTO();
            data.clide = clide;
            if (string.IsNullOrEmpty(data.name)) data.name = Name(clide) ?? string.Empty;
            return data;
        }

        private CreateAllianceResponse CreateAlliance(string clide, CreateAllianceRequest request)
        {
            RefuseIfInAlliance(clide);
            var alliance = new AllianceRecord
            {
                To = new AllianceTO
                {
                    id = "alliance-" + (++nextAlliance),
                    data = request.data ?? new AllianceDataTO(),
                    type = request.type,
                    maxMemberCount = MaxAllianceMembers
                }
            };
            alliances.Add(alliance);
            log.WriteLine("[server] " + clide + " created alliance " + alliance.To.id + " (\"" + alliance.To.data.name + "\")");
            WithdrawRequestElsewhere(clide, alliance.To.id);
            AddMember(alliance, MemberData(clide, request.player), AllianceRole.Owner);
            return new CreateAllianceResponse { alliance = alliance.To };
        }

        /// <summary>Joins an open alliance at once, or leaves a request for the owner of any other.</summary>
        private JoinAllianceResponse JoinAlliance(string clide, JoinAllianceRequest request)
        {
            RefuseIfInAlliance(clide);
            var alliance = FindAlliance(request.allianceId);
            if (alliance.Members.Count >= MaxAllianceMembers)
            {
                return new JoinAllianceResponse { result = JoinAllianceResult.AllianceFull, alliance = alliance.To };
            }
            var player = MemberData(clide, request.player);
            WithdrawRequestElsewhere(clide, alliance.To.id);
            if (alliance.To.type == AllianceType.Open)
            {
                var member = AddMember(alliance, player, AllianceRole.User);
                log.WriteLine("[server] " + clide + " joined " + alliance.To.id);
                Notify(alliance.To.id, new PlayerJoinedAllianceNotification { player = member });
                return new JoinAllianceResponse { result = JoinAllianceResult.Joined, membership = member, alliance = alliance.To };
            }
            DropRequest(clide);
            alliance.Requests.Add(new AllianceMembershipRequestTO { allianceId = alliance.To.id, player = player, state = AllianceMembershipRequestState.Requested });
            requestOfPlayer[clide] = alliance.To.id;
            log.WriteLine("[server] " + clide + " asked to join " + alliance.To.id);
            Notify(alliance.To.id, new AllianceMembershipRequestNotification { player = player });
            return new JoinAllianceResponse { result = JoinAllianceResult.WaitingApproval, alliance = alliance.To };
        }

        private LeaveAllianceResponse LeaveAlliance(string clide, LeaveAllianceRequest request)
        {
            var alliance = MyAlliance(clide);
            if (alliance == null || (!string.IsNullOrEmpty(request.allianceId) && request.allianceId != alliance.To.id))
            {
                throw new Refusal(NotFound, clide + " is not in " + (string.IsNullOrEmpty(request.allianceId) ? "an alliance" : request.allianceId));
            }
            log.WriteLine("[server] " + clide + " left " + alliance.To.id);
            var member = alliance.Member(clide);
            RemoveMember(alliance, clide);
            Notify(alliance.To.id, new PlayerLeftAllianceNotification { player = member });
            return new LeaveAllianceResponse();
        }

        /// <summary>Withdraws the player's request (to the given alliance, or to any when none is given).</summary>
        private CancelJoinAllianceResponse CancelJoinRequest(string clide, CancelJoinAllianceRequest request)
        {
            string requested;
            if (requestOfPlayer.TryGetValue(clide, out requested) && (string.IsNullOrEmpty(request.allianceId) || request.allianceId == requested))
            {
                WithdrawRequest(clide, requested, "cancelled");
                return new CancelJoinAllianceResponse { result = CancelJoinAllianceResult.Cancelled };
            }
            var mine = MyAlliance(clide);
            if (mine != null && mine.To.id == request.allianceId)
            {
                return new CancelJoinAllianceResponse { result = CancelJoinAllianceResult.Accepted };
            }
            return new CancelJoinAllianceResponse { result = CancelJoinAllianceResult.RequestNotFound };
        }

        private AcceptJoinAllianceResponse AcceptJoinRequest(string clide, AcceptJoinAllianceRequest request)
        {
            var alliance = OwnedAlliance(clide, request.allianceId, "accept join requests");
            var pending = alliance.Requests.FirstOrDefault(r => r.player.clide == request.clide);
            if (pending == null)
            {
                return new AcceptJoinAllianceResponse { result = AcceptJoinAllianceResult.RequestNotFound, alliance = alliance.To };
            }
            if (alliance.Members.Count >= MaxAllianceMembers)
            {
                return new AcceptJoinAllianceResponse { result = AcceptJoinAllianceResult.AllianceFull, alliance = alliance.To };
            }
            var member = AddMember(alliance, pending.player, AllianceRole.User);
            log.WriteLine("[server] " + request.clide + " joined " + alliance.To.id + " (accepted by " + clide + ")");
            Notify(alliance.To.id, new AllianceMembershipAcceptedNotification { player = member });
            return new AcceptJoinAllianceResponse { result = AcceptJoinAllianceResult.Joined, membership = member, alliance = alliance.To };
        }

        private RejectJoinAllianceResponse RejectJoinRequest(string clide, RejectJoinAllianceRequest request)
        {
            var alliance = OwnedAlliance(clide, request.allianceId, "reject join requests");
            var pending = alliance.Requests.FirstOrDefault(r => r.player.clide == request.clide);
            if (pending == null)
            {
                var result = alliance.Member(request.clide) != null ? RejectJoinAllianceResult.Accepted : RejectJoinAllianceResult.RequestNotFound;
                return new RejectJoinAllianceResponse { result = result };
            }
            var player = pending.player;
            DropRequest(request.clide);
            log.WriteLine("[server] " + clide + " rejected the request of " + request.clide + " to join " + alliance.To.id);
            Notify(alliance.To.id, new AllianceMembershipRejectedNotification { player = player });
            return new RejectJoinAllianceResponse { result = RejectJoinAllianceResult.Rejected };
        }

        /// <summary>Up to five alliances the player is not in: open ones first, then those with the most members.</summary>
        private AllianceTO[] Recommendations(string clide)
        {
            var mine = MyAlliance(clide);
            return alliances.Where(a => a != mine)
                .OrderBy(a => a.To.type == AllianceType.Open ? 0 : 1)
                .ThenByDescending(a => a.Members.Count)
                .Take(AllianceRecommendations)
                .Select(a => a.To)
                .ToArray();
        }

        /// <summary>The owner changes one field of the alliance's data; the answer is the whole alliance.</summary>
        private UpdateAllianceDataResponse UpdateAllianceData(string clide, string allianceId, string field, Action<AllianceDataTO> change)
        {
            var alliance = OwnedAlliance(clide, allianceId, "change its " + field);
            change(alliance.To.data);
            log.WriteLine("[server] " + clide + " changed the " + field + " of " + alliance.To.id);
            Notify(alliance.To.id, new AllianceInfoUpdatedNotification { alliance = alliance.To });
            return new UpdateAllianceDataResponse { alliance = alliance.To };
        }

        private UpdatePlayerDataResponse UpdatePlayerData(string clide, UpdatePlayerDataRequest request)
        {
            var member = MemberOf(clide);
            if (member == null) throw new Refusal(NotFound, clide + " is not in an alliance");
            member.data = MemberData(clide, request.data);
            log.WriteLine("[server] " + clide + " updated their member data in " + member.allianceId);
            Notify(member.allianceId, new PlayerInfoUpdatedNotification { player = member });
            return new UpdatePlayerDataResponse();
        }

        private KickAllianceMemberResponse KickMember(string clide, KickAllianceMemberRequest request)
        {
            var alliance = OwnedAlliance(clide, request.allianceId, "kick members");
            if (request.clide == clide) throw new Refusal(Forbidden, "the owner cannot kick themself; they may leave");
            var kicked = alliance.Member(request.clide);
            if (kicked == null) throw new Refusal(NotFound, request.clide + " is not in " + alliance.To.id);
            log.WriteLine("[server] " + clide + " kicked " + request.clide + " from " + alliance.To.id);
            RemoveMember(alliance, request.clide);
            Notify(alliance.To.id, new PlayerKickedNotification { kicked = kicked, kickedBy = alliance.Member(clide) });
            return new KickAllianceMemberResponse { alliance = alliance.To };
        }

        /// <summary>Makes the player a member (their pending request goes) and keeps the member count.</summary>
        private AllianceMemberTO AddMember(AllianceRecord alliance, AllianceMemberDataTO player, AllianceRole role)
        {
            DropRequest(player.clide);
            var member = new AllianceMemberTO { data = player, allianceId = alliance.To.id, role = role };
            alliance.Members.Add(member);
            alliance.To.memberCount = alliance.Members.Count;
            allianceOfPlayer[player.clide] = alliance.To.id;
            return member;
        }

        /// <summary>Takes the player out; the first remaining member inherits an owner's place, and an empty alliance closes.</summary>
        private void RemoveMember(AllianceRecord alliance, string clide)
        {
            var member = alliance.Member(clide);
            alliance.Members.Remove(member);
            alliance.To.memberCount = alliance.Members.Count;
            allianceOfPlayer.Remove(clide);
            if (alliance.Members.Count == 0)
            {
                alliances.Remove(alliance);
                alliance.Requests.ForEach(r => requestOfPlayer.Remove(r.player.clide));
                log.WriteLine("[server] " + alliance.To.id + " closed (no members left)");
            }
            else if (member.role == AllianceRole.Owner)
            {
                alliance.Members[0].role = AllianceRole.Owner;
                log.WriteLine("[server] " + alliance.Members[0].data.clide + " is now the owner of " + alliance.To.id);
            }
        }

        /// <summary>A player who joins or asks to join one alliance gives up a request to another: its owner is told it was cancelled.</summary>
        private void WithdrawRequestElsewhere(string clide, string allianceId)
        {
            string requested;
            if (!requestOfPlayer.TryGetValue(clide, out requested) || requested == allianceId) return;
            WithdrawRequest(clide, requested, "gave up");
        }

        /// <summary>Drops the player's request to the alliance it is pending at, and tells its owner it was cancelled.</summary>
        private void WithdrawRequest(string clide, string requested, string how)
        {
            var player = PendingRequest(clide).player;
            DropRequest(clide);
            log.WriteLine("[server] " + clide + " " + how + " the request to join " + requested);
            Notify(requested, new AllianceMembershipCancelledNotification { player = player });
        }

        /// <summary>The player's pending join request (the player has one).</summary>
        private AllianceMembershipRequestTO PendingRequest(string clide)
        {
            var id = requestOfPlayer[clide];
            return alliances.First(a => a.To.id == id).Requests.First(r => r.player.clide == clide);
        }

        /// <summary>Drops the player's pending join request, if any.</summary>
        private void DropRequest(string clide)
        {
            string id;
            if (!requestOfPlayer.TryGetValue(clide, out id)) return;
            requestOfPlayer.Remove(clide);
            alliances.First(a => a.To.id == id).Requests.RemoveAll(r => r.player.clide == clide);
        }
    }
}
