/*
 * Sends an accept for one pending membership request, identified by its alliance id and clide.
 * When the reply arrives, that request is dropped from its alliance's local list only if the
 * server reports Joined. The result is passed to onSuccess whatever it is, so callers must check
 * it themselves.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class AcceptJoinAllianceCommand
        : BaseAllianceCommand<AcceptJoinAllianceRequest, AcceptJoinAllianceResponse>
    {
        protected IAllianceMembershipRequest membershipRequest;
        private Action<AcceptJoinAllianceResult> onSuccess;

        public AcceptJoinAllianceCommand(IAllianceMembershipRequest membershipRequest,
            Action<AcceptJoinAllianceResult> onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.membershipRequest = membershipRequest;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(AcceptJoinAllianceRequest request)
        {
            request.allianceId = membershipRequest.AllianceId;
            request.clide = membershipRequest.Clide;
        }

        protected override void HandleResponse(AcceptJoinAllianceResponse response)
        {
            // Any result other than Joined leaves the pending request in place locally.
            if (response.result == AcceptJoinAllianceResult.Joined)
            {
                membershipRequest.BaseAlliance.RemoveMembershipRequest(membershipRequest.Clide);
            }

            if (onSuccess != null)
            {
                onSuccess(response.result);
            }
        }
    }
}
