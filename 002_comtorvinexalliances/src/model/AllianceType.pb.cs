/*
 * Alliance join policies; Open is zero and is reported when no TO exists.
 */
namespace com.torvinex.alliances.model {
	public enum AllianceType : int {
		Open = 0,
		ByRequest = 1,
	}
}
