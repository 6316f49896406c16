/*
 * Basic membership request bound to BasicAlliance and plain custom member data.
 */
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public class BasicAllianceMembershipRequest 
		: BaseAllianceMembershipRequest<BasicAlliance, CustomAllianceMemberDataTO>
	{
		public BasicAllianceMembershipRequest()
		{
		}
	}
}
