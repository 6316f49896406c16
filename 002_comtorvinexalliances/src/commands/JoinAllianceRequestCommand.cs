/*
 * Sends a request to join an alliance, with the joining player's data. When the server reports
 * Joined, the member is refilled from the returned membership and added to the alliance, while any
 * other result leaves the alliance unchanged. onSuccess gets the result in every case.
 */
using System;
using com.torvinex.alliances.rpc;
using com.torvinex.alliances.model;
using com.torvinex.rpc;

namespace com.torvinex.alliances.commands
{
    public class JoinAllianceRequestCommand
        : BaseAllianceCommand<JoinAllianceRequest, JoinAllianceResponse>
    {
        protected IAlliance alliance;
        protected IAllianceMember newMember;
        private Action<JoinAllianceResult> onSuccess;

        public JoinAllianceRequestCommand(IAlliance alliance, IAllianceMember newMember, Action<JoinAllianceResult> onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.alliance = alliance;
            this.newMember = newMember;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(JoinAllianceRequest request)
        {
            request.allianceId = alliance.Id;
            // Uses the member's own data record when it has one, and otherwise builds a minimal
            // record from just its clide and name.
            var member = newMember.PopulateToTO().data;
            if (member == null) {
                member = new AllianceMemberDataTO {
                    clide = newMember.Clide,
                    name = newMember.Name
                };
            }
            request.player = member;
            // Set while the request is built, before any reply, so the member carries this
            // alliance id even when the result is not Joined.
            newMember.AllianceId = alliance.Id;
        }

        public override void HandleMocked()
        {
            var response = new JoinAllianceResponse {
                result = JoinAllianceResult.Joined,
                membership = newMember.PopulateToTO()
            };
            HandleResponse(response);
        }

        protected override void HandleResponse(JoinAllianceResponse response)
        {
            if (response.result == JoinAllianceResult.Joined) {
                newMember.PopulateFromTO(response.membership);
                alliance.AddMember(newMember);
            }
            if (onSuccess != null)
                onSuccess(response.result);
        }
    }
}
