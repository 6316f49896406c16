/*
 * Fetches recommended alliances and turns each returned record into a new ALLIANCE_TYPE, so
 * callers choose the concrete alliance class through the type argument. The request has no fields.
 */
using System;
using com.torvinex.alliances.model;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class GetAllianceRecommendationsCommand<ALLIANCE_TYPE>
        : BaseAllianceCommand<GetAllianceRecommendationsRequest, GetAllianceRecommendationsResponse>
        where ALLIANCE_TYPE : IAlliance, new()
    {
        protected Action<ALLIANCE_TYPE[]> onSuccess;

        public GetAllianceRecommendationsCommand(Action<ALLIANCE_TYPE[]> onSuccess, AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(GetAllianceRecommendationsRequest request)
        {
        }

        public override void HandleMocked()
        {
            // Mock mode returns three generated alliances.
            var alliances = MockAllianceTOsGenerator.CreateMockAlliances(3);
            var response = new GetAllianceRecommendationsResponse {
                alliances = alliances
            };

            HandleResponse(response);
        }

        protected override void HandleResponse(GetAllianceRecommendationsResponse response)
        {
            // Array.ConvertAll keeps order and length, so a reply of 3 records yields 3 new
            // objects, each filled by PopulateFromTO. It throws if the alliances array is null.
            ALLIANCE_TYPE[] resultAlliances = Array.ConvertAll(response.alliances, to => {
                var alliance = new ALLIANCE_TYPE();
                alliance.PopulateFromTO(to);
                return alliance;
            });

            if (onSuccess != null)
                onSuccess(resultAlliances);
        }
    }
}
