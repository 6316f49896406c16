/*
 * Sends an alliance's new custom data, or in mocked mode writes it straight into the alliance's
 * Data.
 */
using com.torvinex.alliances.model;
using com.torvinex.alliances.rpc;
using System;

namespace com.torvinex.alliances.commands
{
	public class UpdateAllianceCustomDataCommand : UpdateAllianceDataCommand<UpdateAllianceCustomDataRequest>
	{
		private readonly CustomAllianceDataTO customDataTo;

		public UpdateAllianceCustomDataCommand(CustomAllianceDataTO customDataTo, IAlliance alliance, Action onSuccess, AllianceCommandErrorHandle customErrorHandler = null)
			: base(alliance, onSuccess, customErrorHandler)
		{
			this.customDataTo = customDataTo;
		}

		public override void HandleMocked()
		{
			// Set before the base handler runs, so whatever it does next already sees the new
			// custom data.
			alliance.Data.customData = customDataTo;
			base.HandleMocked();
		}

		protected override void PopulateRequest(UpdateAllianceCustomDataRequest request)
		{
			// The request carries the alliance id alongside the data, which tells it which
			// alliance to change.
			request.allianceId = alliance.Id;
			request.data = customDataTo;
		}

	}
}
