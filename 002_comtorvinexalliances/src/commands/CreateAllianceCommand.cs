/*
 * Creates an alliance from a locally built IAlliance, sending its data, its type and the founding
 * player's data. On reply the alliance is refilled from the server's copy, then the founding
 * member is added to it, then onSuccess runs.
 */
using System;
using com.torvinex.alliances.model;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class CreateAllianceCommand
        : BaseAllianceCommand<CreateAllianceRequest, CreateAllianceResponse>
    {
        private readonly IAlliance alliance;
        private readonly IAllianceMember allianceMember;
        private Action onSuccess;
        private AllianceMemberDataTO playerTo;

        public CreateAllianceCommand(IAlliance alliance, IAllianceMember allianceMember, AllianceMemberDataTO playerTo, Action onSuccess, AllianceCommandErrorHandle customErrorHandler = null)
            : base(customErrorHandler)
        {
            this.alliance = alliance;
            this.allianceMember = allianceMember;
            this.onSuccess = onSuccess;
            this.playerTo = playerTo;
        }

        protected override void PopulateRequest(CreateAllianceRequest request)
        {
            request.data = alliance.Data;
            request.type = alliance.Type;
            request.player = playerTo;
        }

        public override void HandleMocked()
        {
            // Mock mode echoes the alliance's own data back as the response, so HandleResponse
            // runs the same steps as it would for a real reply.
            var response = new CreateAllianceResponse {
                alliance = alliance.PopulateToTO()
            };
            HandleResponse(response);
        }

        protected override void HandleResponse(CreateAllianceResponse response)
        {
            // Refilling before AddMember means the member joins an alliance that already holds the
            // server's values.
            alliance.PopulateFromTO(response.alliance);
            alliance.AddMember(allianceMember);
            if (onSuccess != null)
                onSuccess();
        }
    }
}
