/*
 * Closes BaseAlliance over this game's alliance data, member and request types.
 */
using com.torvinex.alliances;

namespace com.torvinex.pangolin.model {
    public class Alliance : BaseAlliance<PangolinAllianceDataTO, AllianceMember, AllianceMembershipRequest> {
    }
}
