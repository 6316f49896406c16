/*
 * Removes a member from an alliance on the server, identified by alliance id and clide, and then
 * removes that clide from the local alliance.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class KickAllianceMemberCommand
        : BaseAllianceCommand<KickAllianceMemberRequest, KickAllianceMemberResponse>
    {
        protected IAlliance alliance;
        private IAllianceMember member;
        private Action onSuccess;

        public KickAllianceMemberCommand(IAlliance alliance, IAllianceMember member,
            Action onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.alliance = alliance;
            this.member = member;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(KickAllianceMemberRequest request)
        {
            request.allianceId = alliance.Id;
            request.clide = member.Clide;
        }

        protected override void HandleResponse(KickAllianceMemberResponse response)
        {
            // The response fields are not read, so removal happens whenever a response arrives.
            alliance.RemoveMember(member.Clide);
            if (onSuccess != null)
                onSuccess();
        }
    }
}
