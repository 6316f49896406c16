/*
 * Loads one page of pending membership requests for an alliance, using the page token the caller
 * gives, and hands the alliance to onSuccess. The next page token from the reply is stored with
 * the requests on the alliance, so a caller fetches the following page by running a new command
 * with that token.
 */
#region

using System;
using com.torvinex.alliances.rpc;

#endregion

namespace com.torvinex.alliances.commands
{
    public class GetAllianceMembershipRequestsCommand
        : BaseAllianceCommand<GetAllianceMembershipRequestsRequest, GetAllianceMembershipRequestsResponse>
    {
        protected IAlliance alliance;
        private string pageToken;
        private Action<IAlliance> onSuccess;

        public GetAllianceMembershipRequestsCommand(IAlliance alliance, string pageToken, Action<IAlliance> onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.alliance = alliance;
            this.pageToken = pageToken;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(GetAllianceMembershipRequestsRequest request)
        {
            request.allianceId = alliance.Id;
            request.pageToken = pageToken;
        }

        protected override void HandleResponse(GetAllianceMembershipRequestsResponse response)
        {
            // onSuccess gets the same alliance object that was just filled.
            alliance.LoadMembershipRequests(response.requests, response.nextPageToken);
            if (onSuccess != null)
            {
                onSuccess(alliance);
            }
        }
    }
}
