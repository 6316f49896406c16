/*
 * Asks the server which alliance, if any, the player belongs to, with a request that carries no
 * fields. The reply fills the caller's alliance and member objects. Since onSuccess takes no
 * arguments, the public LoadedAlliance and LoadedMember flags tell the caller afterwards which of
 * them got data.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class GetAllianceMembershipCommand
        : BaseAllianceCommand<GetAllianceMembershipRequest, GetAllianceMembershipResponse>
    {
        protected IAlliance alliance;
        protected IAllianceMember allianceMember;
        private Action onSuccess;
        public bool LoadedAlliance;
        public bool LoadedMember;

        public GetAllianceMembershipCommand(IAlliance alliance, IAllianceMember allianceMember, Action onSuccess)
            : base(null)
        {
            this.alliance = alliance;
            this.allianceMember = allianceMember;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(GetAllianceMembershipRequest request)
        {
        }

        public override void HandleMocked()
        {
            var response = new GetAllianceMembershipResponse();
            response.alliance = alliance.PopulateToTO();
            response.member = allianceMember.PopulateToTO();
            HandleResponse(response);
        }

        protected override void HandleResponse(GetAllianceMembershipResponse response)
        {
            // There are three cases. If both are present, both objects are filled and the member
            // is linked. If only a member is present, the player record exists without an
            // alliance. If neither is present, nothing is loaded and both flags stay false.
            if (response.member != null && response.alliance != null) {
                alliance.PopulateFromTO(response.alliance);
                allianceMember.PopulateFromTO(response.member);
                // The link is checked first so that a member already attached to this alliance is
                // not added twice.
                if (allianceMember.BaseAlliance != alliance)
                    alliance.AddMember(allianceMember);
                LoadedAlliance = true;
                LoadedMember = true;
            } else if (response.member != null) {
                allianceMember.PopulateFromTO(response.member);
                LoadedMember = true;
                // This clears only the command's own reference, and the caller's objects keep
                // whatever they held.
                alliance = null;
            } else {
                allianceMember = null;
                alliance = null;
            }

            if (onSuccess != null)
                onSuccess();
        }
    }
}
