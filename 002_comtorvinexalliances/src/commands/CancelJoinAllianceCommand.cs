/*
 * Withdraws a pending join request for an alliance, sending only the alliance id.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    public class CancelJoinAllianceCommand
        : BaseAllianceCommand<CancelJoinAllianceRequest, CancelJoinAllianceResponse>
    {
        protected IAlliance alliance;
        private Action onSuccess;

        public CancelJoinAllianceCommand(IAlliance alliance,
            Action onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.alliance = alliance;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(CancelJoinAllianceRequest request)
        {
            request.allianceId = alliance.Id;
        }

        /// <summary>
        /// The response fields are not read, so success just means a reply arrived, and no local
        /// state changes.
        /// </summary>
        protected override void HandleResponse(CancelJoinAllianceResponse response)
        {
            if (onSuccess != null)
                onSuccess();
        }
    }
}
