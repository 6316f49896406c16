/*
 * Loads the member list of a given alliance into that alliance through LoadMembers, requesting it
 * by the alliance id, then calls onSuccess with no arguments.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class GetAllianceMembersCommand
        : BaseAllianceCommand<GetAllianceMembersRequest, GetAllianceMembersResponse>
    {
        protected IAlliance alliance;
        private Action onSuccess;

        public GetAllianceMembersCommand(IAlliance alliance,
            Action onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.alliance = alliance;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(GetAllianceMembersRequest request)
        {
            request.allianceId = alliance.Id;
        }

        public override void HandleMocked()
        {
            // Mock mode builds members with the generator instead of calling the server.
            var allianceMembers = MockAllianceTOsGenerator.CreateFakeMembers(-1, string.Empty);
            var response = new GetAllianceMembersResponse {
                members = allianceMembers
            };
            HandleResponse(response);
        }

        protected override void HandleResponse(GetAllianceMembersResponse response)
        {
            // The alliance receives the response array directly, and this command keeps no copy of
            // it.
            alliance.LoadMembers(response.members);
            if (onSuccess != null)
                onSuccess();
        }
    }
}
