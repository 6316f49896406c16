/*
 * Changes an alliance's language value, either written locally in mocked mode or sent in the
 * request with the alliance id.
 */
using com.torvinex.alliances.rpc;
using System;

namespace com.torvinex.alliances.commands
{
	public class UpdateAllianceDataLangCommand :
		UpdateAllianceDataCommand<UpdateAllianceLangRequest>
	{
		private readonly string allianceLang;

		public UpdateAllianceDataLangCommand(string allianceLang, IAlliance alliance, Action onSuccess, AllianceCommandErrorHandle customErrorHandler = null)
			: base(alliance, onSuccess, customErrorHandler)
		{
			this.allianceLang = allianceLang;
		}

		public override void HandleMocked()
		{
			// Assigned ahead of base.HandleMocked, so that call already sees the new language.
			alliance.Data.lang = allianceLang;
			base.HandleMocked();
		}

		protected override void PopulateRequest(UpdateAllianceLangRequest request)
		{
			request.allianceId = alliance.Id;
			request.data = allianceLang;
		}

	}
}
