/*
 * Changes an alliance's topic text, either applied directly to the alliance's Data when mocked or
 * sent in a request tagged with the alliance id.
 */
using com.torvinex.alliances.rpc;
using System;

namespace com.torvinex.alliances.commands
{
	public class UpdateAllianceDataTopicCommand :
		UpdateAllianceDataCommand<UpdateAllianceTopicRequest>
	{
		private readonly string allianceTopic;

		public UpdateAllianceDataTopicCommand(string allianceTopic, IAlliance alliance, Action onSuccess, AllianceCommandErrorHandle customErrorHandler = null)
			: base(alliance, onSuccess, customErrorHandler)
		{
			this.allianceTopic = allianceTopic;
		}

		public override void HandleMocked()
		{
			// Written before the base handler runs, so it already sees the new topic.
			alliance.Data.topic = allianceTopic;
			base.HandleMocked();
		}

		protected override void PopulateRequest(UpdateAllianceTopicRequest request)
		{
			request.allianceId = alliance.Id;
			request.data = allianceTopic;
		}

	}
}
