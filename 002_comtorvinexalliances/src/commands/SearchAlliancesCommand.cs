/*
 * Searches alliances by text with paging: count and offset are sent as given, and each returned
 * record becomes a new ALLIANCE_TYPE. The results go first to the OnResponse hook for subclasses,
 * then to the optional onSuccess.
 */
using System;
using com.torvinex.alliances.model;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class SearchAlliancesCommand<ALLIANCE_TYPE>
        : BaseAllianceCommand<SearchAlliancesRequest, SearchAlliancesResponse>
        where ALLIANCE_TYPE : IAlliance, new()
    {
        protected string term;
        protected int count;
        protected int offset;


        protected Action<ALLIANCE_TYPE[]> onSuccess;

        public SearchAlliancesCommand(string term, int count, int offset, Action<ALLIANCE_TYPE[]> onSuccess = null,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.term = term;
            this.count = count;
            this.offset = offset;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(SearchAlliancesRequest request)
        {
            request.text = term;
            request.offset = offset;
            request.count = count;
        }

        public override void HandleMocked()
        {
            // Mock mode generates exactly count alliances and ignores offset, so a search with
            // count 10 returns 10.
            var alliances = MockAllianceTOsGenerator.CreateMockAlliances(count);
            var response = new SearchAlliancesResponse {
                alliances = alliances
            };
            HandleResponse(response);
        }

        protected override void HandleResponse(SearchAlliancesResponse response)
        {
            // Order and length follow the reply. A null alliances array makes ConvertAll throw,
            // though the response type starts it as an empty array.
            ALLIANCE_TYPE[] resultAlliances = Array.ConvertAll(response.alliances, to => {
                var alliance = new ALLIANCE_TYPE();
                alliance.PopulateFromTO(to);
                return alliance;
            });
            OnResponse(resultAlliances);
            if (onSuccess != null)
                onSuccess(resultAlliances);
        }

        /// <summary>
        /// Empty by default; overriding it lets a subclass act on the results before onSuccess sees
        /// them.
        /// </summary>
        protected virtual void OnResponse(ALLIANCE_TYPE[] alliances)
        {
        }
    }
}
