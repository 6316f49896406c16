/*
 * Fetches one alliance by id and writes the result into an IAlliance the caller supplies, then
 * calls onSuccess. The caller reads the data from that same object, not from the callback.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class GetAllianceCommand
        : BaseAllianceCommand<GetAllianceRequest, GetAllianceResponse>
    {
        protected string allianceId;
        protected IAlliance resultAlliance;
        private readonly Action onSuccess;

        public GetAllianceCommand(string allianceId, IAlliance resultAlliance, Action onSuccess, AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.allianceId = allianceId;
            this.resultAlliance = resultAlliance;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(GetAllianceRequest request)
        {
            request.allianceId = allianceId;
        }

        public override void HandleMocked()
        {
            // Mock mode fills the caller's object from a generated mock alliance instead of
            // contacting the server.
            var alliance = MockAllianceTOsGenerator.CreateMockAlliance();
            var response = new GetAllianceResponse {
                alliance = alliance
            };
            HandleResponse(response);
        }

        protected override void HandleResponse(GetAllianceResponse response)
        {
            // Overwrites the caller's object in place, and nothing else holds the fetched data.
            resultAlliance.PopulateFromTO(response.alliance);
            if (onSuccess != null)
                onSuccess();
        }
    }
}
