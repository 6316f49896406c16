/*
 * Sends a member's current data as an UpdatePlayerData request and, on a response, runs the
 * optional onSuccess callback. Errors go to the optional handler passed to the base command.
 */
using System;
using com.torvinex.alliances.model;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
	public class UpdatePlayerDataCommand : BaseAllianceCommand<UpdatePlayerDataRequest, UpdatePlayerDataResponse>
	{
		protected readonly IAllianceMember member;
		protected Action onSuccess;

		public UpdatePlayerDataCommand(IAllianceMember member, Action onSuccess = null, AllianceCommandErrorHandle customErrorHandler = null) : base(customErrorHandler)
		{
			this.member = member;
			this.onSuccess = onSuccess;
		}

		protected override void PopulateRequest(UpdatePlayerDataRequest request)
		{
			// Only the data part of the member's TO is sent, not its role or alliance id.
			request.data = member.PopulateToTO().data;
		}

		protected override void HandleResponse(UpdatePlayerDataResponse response)
		{
			onSuccess?.Invoke();
		}

		/// <summary>
		/// Builds an empty response and takes the same path as a real response.
		/// </summary>
		public override void HandleMocked()
		{
			var response = new UpdatePlayerDataResponse();
			HandleResponse(response);
		}
	}
}
