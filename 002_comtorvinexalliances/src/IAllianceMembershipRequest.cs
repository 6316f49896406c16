/*
 * A membership request: who asked (clide, name), which alliance, its state, and conversion to and
 * from its TO.
 */
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public interface IAllianceMembershipRequest
	{
		IAlliance BaseAlliance { get; set; }
		string AllianceId { get; set; }

		string Clide { get; set; }

		string Name { get; set; }

		AllianceMembershipRequestState State { get; set; }

		void PopulateFromTO(AllianceMembershipRequestTO to);

		AllianceMembershipRequestTO PopulateToTO();
	}
}
