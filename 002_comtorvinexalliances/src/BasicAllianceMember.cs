/*
 * Basic member type bound to BasicAlliance and plain custom member data.
 */
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public class BasicAllianceMember
		: BaseAllianceMember<BasicAlliance, CustomAllianceMemberDataTO>
	{
		public BasicAllianceMember()
		{
		}
	}
}
