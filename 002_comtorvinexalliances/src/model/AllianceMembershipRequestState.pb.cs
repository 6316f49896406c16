/*
 * Membership request states; Requested, at zero, is the enum default.
 */
namespace com.torvinex.alliances.model {
	public enum AllianceMembershipRequestState : int {
		Requested = 0,
		Approved = 1,
		Rejected = 2,
	}
}
