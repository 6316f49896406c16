/*
 * Closes BaseAllianceMembershipRequest over Alliance and this game's member data type.
 */
using com.torvinex.alliances;

namespace com.torvinex.pangolin.model {
    public class AllianceMembershipRequest : BaseAllianceMembershipRequest<Alliance, PangolinAllianceMemberDataTO> {
    }
}
