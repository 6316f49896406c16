/*
 * Outcomes of rejecting a join request; zero means Unknown.
 */
namespace com.torvinex.alliances.rpc {
	public enum RejectJoinAllianceResult : int {
		Unknown = 0,
		RequestNotFound = 1,
		Rejected = 2,
		Accepted = 3,
	}
}
