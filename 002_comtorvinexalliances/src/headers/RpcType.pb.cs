namespace com.torvinex.alliances.headers {
	/// <summary>
	/// Numbers are wire values shared with the server; never renumber them. Value 7 is unassigned.
	/// </summary>
	public enum RpcType : int {
		NA = 0,
		CreateAlliance = 1,
		GetAlliance = 2,
		GetAllianceMembers = 3,
		JoinAllianceRequest = 4,
		LeaveAlliance = 5,
		GetAllianceMembership = 6,
		CancelJoinAllianceRequest = 8,
		AcceptJoinAllianceRequest = 9,
		RejectJoinAllianceRequest = 10,
		GetAllianceMembershipRequests = 11,
		SearchAlliances = 12,
		GetAllianceRecommendations = 13,
		UpdateAllianceCustomData = 14,
		UpdateAllianceCountry = 15,
		UpdateAllianceDescription = 16,
		UpdateAllianceLang = 17,
		UpdateAllianceName = 18,
		UpdateAllianceTopic = 19,
		UpdatePlayerData = 20,
		KickAllianceMember = 21,
	}
}
