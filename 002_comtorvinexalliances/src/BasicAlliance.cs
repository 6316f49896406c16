/*
 * Binds the base alliance to the basic custom data, member and request types.
 */
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public class BasicAlliance : BaseAlliance
	<CustomAllianceDataTO, BasicAllianceMember, BasicAllianceMembershipRequest>
	{
		public BasicAlliance()
		{
		}
	}
}
