/*
 * Maps each alliance request class to its RpcType in AllianceRpcTypeRegistry. The 20 calls cover
 * every RpcType value except NA, each exactly once. The AllianceService constructor calls
 * RegisterForService, so it runs each time a service is created.
 */
using com.torvinex.alliances.commands;
using com.torvinex.alliances.headers;
using com.torvinex.alliances.rpc;

namespace com.torvinex.alliances.service
{
	public class AllianceServiceRpcTypeRegistry
	{
		
		/// <summary>
		/// A new RPC needs both a new RpcType value and a matching line here, or the registry has
		/// no entry for its request class.
		/// </summary>
		public static void RegisterForService()
		{
			AllianceRpcTypeRegistry.Register<CreateAllianceRequest>(RpcType.CreateAlliance);
			AllianceRpcTypeRegistry.Register<GetAllianceRequest>(RpcType.GetAlliance);
			AllianceRpcTypeRegistry.Register<GetAllianceMembersRequest>(RpcType.GetAllianceMembers);
			// The request class and the enum member share the name JoinAllianceRequest, while the
			// other pairs add a Request suffix to the class name.
			AllianceRpcTypeRegistry.Register<JoinAllianceRequest>(RpcType.JoinAllianceRequest);
			AllianceRpcTypeRegistry.Register<LeaveAllianceRequest>(RpcType.LeaveAlliance);
			AllianceRpcTypeRegistry.Register<GetAllianceMembershipRequest>(RpcType.GetAllianceMembership);
			AllianceRpcTypeRegistry.Register<SearchAlliancesRequest>(RpcType.SearchAlliances);
			AllianceRpcTypeRegistry.Register<CancelJoinAllianceRequest>(RpcType.CancelJoinAllianceRequest);
			AllianceRpcTypeRegistry.Register<AcceptJoinAllianceRequest>(RpcType.AcceptJoinAllianceRequest);
			AllianceRpcTypeRegistry.Register<RejectJoinAllianceRequest>(RpcType.RejectJoinAllianceRequest);
			AllianceRpcTypeRegistry.Register<GetAllianceRecommendationsRequest>(RpcType.GetAllianceRecommendations);
			AllianceRpcTypeRegistry.Register<UpdateAllianceCustomDataRequest>(RpcType.UpdateAllianceCustomData);
			AllianceRpcTypeRegistry.Register<UpdateAllianceCountryRequest>(RpcType.UpdateAllianceCountry);
			AllianceRpcTypeRegistry.Register<UpdateAllianceDescriptionRequest>(RpcType.UpdateAllianceDescription);
			AllianceRpcTypeRegistry.Register<UpdateAllianceLangRequest>(RpcType.UpdateAllianceLang);
			AllianceRpcTypeRegistry.Register<UpdateAllianceNameRequest>(RpcType.UpdateAllianceName);
			AllianceRpcTypeRegistry.Register<UpdateAllianceTopicRequest>(RpcType.UpdateAllianceTopic);
			AllianceRpcTypeRegistry.Register<UpdatePlayerDataRequest>(RpcType.UpdatePlayerData);
			// This is listed last although its RpcType number is 11, between
			// CancelJoinAllianceRequest and SearchAlliances.
			AllianceRpcTypeRegistry.Register<GetAllianceMembershipRequestsRequest>(RpcType.GetAllianceMembershipRequests);
			AllianceRpcTypeRegistry.Register<KickAllianceMemberRequest>(RpcType.KickAllianceMember);
		}
	}
}
