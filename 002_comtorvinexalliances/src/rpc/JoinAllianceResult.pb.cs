/*
 * Outcomes of asking to join an alliance; zero means Unknown.
 */
namespace com.torvinex.alliances.rpc {
	public enum JoinAllianceResult : int {
		Unknown = 0,
		Joined = 1,
		WaitingApproval = 2,
		AllianceFull = 3,
	}
}
