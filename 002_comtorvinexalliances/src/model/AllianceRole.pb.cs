/*
 * Member roles; Owner, at zero, is the enum default.
 */
namespace com.torvinex.alliances.model {
	public enum AllianceRole : int {
		Owner = 0,
		User = 1,
	}
}
