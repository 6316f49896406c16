/*
 * Rejects one pending membership request by alliance id and clide. On a Rejected reply it drops
 * that request from the local alliance's list, and it passes the result to onSuccess in every
 * case.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class RejectJoinAllianceCommand
        : BaseAllianceCommand<RejectJoinAllianceRequest, RejectJoinAllianceResponse>
    {
        protected IAllianceMembershipRequest membershipRequest;
        private Action<RejectJoinAllianceResult> onSuccess;

        public RejectJoinAllianceCommand(IAllianceMembershipRequest membershipRequest,
            Action<RejectJoinAllianceResult> onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.membershipRequest = membershipRequest;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(RejectJoinAllianceRequest request)
        {
            request.allianceId = membershipRequest.AllianceId;
            request.clide = membershipRequest.Clide;
        }

        protected override void HandleResponse(RejectJoinAllianceResponse response)
        {
            // Other results keep the request listed locally. BaseAlliance must be set on the
            // request object, or this line throws.
            if (response.result == RejectJoinAllianceResult.Rejected) {
                membershipRequest.BaseAlliance.RemoveMembershipRequest(membershipRequest.Clide);
            }

            if (onSuccess != null) {
                onSuccess(response.result);
            }
        }
    }
}
