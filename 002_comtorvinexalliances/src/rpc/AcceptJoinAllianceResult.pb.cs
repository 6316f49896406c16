/*
 * Outcomes of accepting a join request; zero means Unknown.
 */
namespace com.torvinex.alliances.rpc {
	public enum AcceptJoinAllianceResult : int {
		Unknown = 0,
		Joined = 1,
		Rejected = 2,
		AllianceFull = 3,
		RequestNotFound = 4,
	}
}
