/*
 * Leaves an alliance that is addressed either by a known IAlliance or, when that is null, by the
 * alliance id stored on the member. Only in the first case is there a local alliance to remove the
 * member from.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
    /// <summary>
    /// Leaves an alliance; the member is removed locally once the server replies.
    /// </summary>
    public class LeaveAllianceCommand
        : BaseAllianceCommand<LeaveAllianceRequest, LeaveAllianceResponse>
    {
        protected IAlliance alliance;
        protected IAllianceMember allianceMember;
        private Action onSuccess;

        public LeaveAllianceCommand(IAlliance alliance, IAllianceMember allianceMember,
            Action onSuccess,
            AllianceCommandErrorHandle onError = null)
            : base(onError)
        {
            this.alliance = alliance;
            this.allianceMember = allianceMember;
            this.onSuccess = onSuccess;
        }

        protected override void PopulateRequest(LeaveAllianceRequest request)
        {
            // Lets a caller that holds only the member, not a loaded alliance, still leave.
            // Passing null for both throws when allianceMember is read.
            if (alliance != null) {
                request.allianceId = alliance.Id;
            } else {
                request.allianceId = allianceMember.AllianceId;
            }
        }

        public override void HandleMocked()
        {
            // Mock mode needs no response data, since HandleResponse reads none.
            var response = new LeaveAllianceResponse();
            HandleResponse(response);
        }

        protected override void HandleResponse(LeaveAllianceResponse response)
        {
            if (alliance != null)
                alliance.RemoveMember(allianceMember.Clide);
            if (onSuccess != null)
                onSuccess();
        }
    }
}
