/*
 * Changes an alliance's country. Mocked handling writes the string into the alliance's Data;
 * otherwise the string goes into the request with the alliance id.
 */
using System;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.commands
{
	public class UpdateAllianceDataCountryCommand :
		UpdateAllianceDataCommand<UpdateAllianceCountryRequest>
	{
		private readonly string allianceCountry;

		public UpdateAllianceDataCountryCommand(string allianceCountry, IAlliance alliance, Action onSuccess, AllianceCommandErrorHandle customErrorHandler = null)
			: base(alliance, onSuccess, customErrorHandler)
		{
			this.allianceCountry = allianceCountry;
		}

		public override void HandleMocked()
		{
			// Updated before calling the base, so its later steps see the new country.
			alliance.Data.country = allianceCountry;
			base.HandleMocked();
		}


		protected override void PopulateRequest(UpdateAllianceCountryRequest request)
		{
			request.allianceId = alliance.Id;
			request.data = allianceCountry;
		}

	}
}
