/*
 * Wraps one member's AllianceMemberTO and exposes its fields as properties. EnsureTo creates the
 * TO, its data and a CUSTOM_MEMBER_DATA_TYPE customData whenever any is missing. It runs in
 * PopulateFromTO, on BaseAlliance assignment and in each setter, so after any of these the path to
 * customData is not null.
 */
using com.torvinex.alliances;
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public class BaseAllianceMember<ALLIANCE_TYPE, CUSTOM_MEMBER_DATA_TYPE> : IAllianceMember
		where ALLIANCE_TYPE : class, IAlliance
		where CUSTOM_MEMBER_DATA_TYPE : CustomAllianceMemberDataTO, new()
	{
		AllianceMemberTO to;
		protected ALLIANCE_TYPE alliance;

		public BaseAllianceMember()
		{
		}

		public BaseAllianceMember(AllianceMemberTO to)
		{
			PopulateFromTO(to);
		}

		public virtual void PopulateFromTO(AllianceMemberTO to)
		{
			// The TO is kept by reference, and passing null leaves a fresh, empty TO after
			// EnsureTo.
			this.to = to;
			EnsureTo();
		}

		public virtual AllianceMemberTO PopulateToTO()
		{
			return to;
		}

		public virtual IAlliance BaseAlliance
		{
			get => alliance;
			set
			{
				// A value that is not an ALLIANCE_TYPE is stored as null.
				alliance = value as ALLIANCE_TYPE;
				EnsureTo();
			}
		}

		public string Clide
		{
			get => to?.data?.clide;
			set
			{
				EnsureTo();
				to.data.clide = value;
			}
		}

		public string Name
		{
			get => to?.data?.name;
			set
			{
				EnsureTo();
				to.data.name = value;
			}
		}

		public AllianceRole Role
		{
			// Unlike the other getters this one reads to without ?., so it throws on a member
			// built with the parameterless constructor and never populated or assigned.
			get => to.role;
			set
			{
				EnsureTo();
				to.role = value;
			}
		}

		public string AllianceId
		{
			get => to?.allianceId;
			set
			{
				EnsureTo();
				to.allianceId = value;
			}
		}

		public virtual CUSTOM_MEMBER_DATA_TYPE CustomData
		{
			get => (to?.data?.customData) as CUSTOM_MEMBER_DATA_TYPE;
			set
			{
				EnsureTo();
				to.data.customData = value;
			}
		}

		protected virtual void EnsureTo()
		{
			if (to == null) to = new AllianceMemberTO();
			var data = to.data;
			if (data == null)
			{
				data = new AllianceMemberDataTO();
				to.data = data;
			}
			if (data.customData == null)
			{
				data.customData = new CUSTOM_MEMBER_DATA_TYPE();
			}
		}
	}
}
