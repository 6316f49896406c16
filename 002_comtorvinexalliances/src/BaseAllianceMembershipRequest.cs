/*
 * Wraps an AllianceMembershipRequestTO so a membership request can be read and edited through
 * typed properties, then handed back as the same transfer object. When nothing is held, reads
 * return null, or Requested for State. Every setter first calls EnsureTo, which builds any missing
 * request, player and custom data objects, so a write never meets a null. PopulateToTO returns the
 * held object itself, so later setter calls change what callers already have.
 */
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public class BaseAllianceMembershipRequest<ALLIANCE_TYPE,CUSTOM_MEMBER_DATA_TYPE>
		: IAllianceMembershipRequest
			where ALLIANCE_TYPE : class, IAlliance
			where CUSTOM_MEMBER_DATA_TYPE : CustomAllianceMemberDataTO, new()
	{
		protected ALLIANCE_TYPE alliance;
		private AllianceMembershipRequestTO to;


		public BaseAllianceMembershipRequest()
		{
		}

		public BaseAllianceMembershipRequest(AllianceMembershipRequestTO to)
		{
			PopulateFromTO(to);
		}

		public void PopulateFromTO(AllianceMembershipRequestTO to)
		{
			this.to = to;
			EnsureTo();
		}

		public virtual IAlliance BaseAlliance
		{
			get
			{
				return alliance;
			}
			set
			{
				alliance = value as ALLIANCE_TYPE;
				EnsureTo();
			}
		}

		public string Clide
		{
			get
			{
				return to == null || to.player == null ? null : to.player.clide;
			}
			set
			{
				EnsureTo();
				to.player.clide = value;
			}
		}

		public string Name
		{
			get
			{
				return to == null || to.player == null ? null : to.player.name;
			}
			set
			{
				EnsureTo();
				to.player.name = value;
			}
		}

		public string AllianceId
		{
			get
			{
				return to == null ? null : to.allianceId;
			}
			set
			{
				EnsureTo();
				to.allianceId = value;
			}
		}

		public AllianceMembershipRequestState State
		{
			get
			{
				return to == null ? AllianceMembershipRequestState.Requested : to.state;
			}
			set
			{
				EnsureTo();
				to.state = value;
			}
		}

		public virtual CUSTOM_MEMBER_DATA_TYPE CustomData
		{
			get
			{
				// Returns null when the stored custom data is not a CUSTOM_MEMBER_DATA_TYPE.
				return to == null || to.player == null ? null : to.player.customData as CUSTOM_MEMBER_DATA_TYPE;
			}
			set
			{
				EnsureTo();
				to.player.customData = value;
			}
		}

		public AllianceMembershipRequestTO PopulateToTO()
		{
			return to;
		}

		protected virtual void EnsureTo()
		{
			// Fills the gaps in order (request, then player, then custom data), each only if it is
			// null, so a TO given to PopulateFromTO keeps the parts it already has.
			if (to == null)
			{
				to = new AllianceMembershipRequestTO();
			}

			AllianceMemberDataTO playerTO = to.player;
			if (playerTO == null)
			{
				playerTO = new AllianceMemberDataTO();
				to.player = playerTO;
			}

			if (playerTO.customData == null)
			{
				playerTO.customData = new CUSTOM_MEMBER_DATA_TYPE();
			}
		}

	}
}
