/*
 * States what an alliance model offers: conversion to and from AllianceTO, member and
 * membership-request collections that load, add and remove by clide, and the paging token kept
 * from the last request load.
 */
using System.Collections.Generic;
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public interface IAlliance
	{
		string Id { get; }

		AllianceDataTO Data { get; set; }
		AllianceType Type { get; set; }

		void PopulateFromTO(AllianceTO alliance);

		AllianceTO PopulateToTO();

		IEnumerable<IAllianceMember> GetMembers();

		void LoadMembers(AllianceMemberTO[] members);

		void AddMember(IAllianceMember member);

		void RemoveMember(string clide);

		IEnumerable<IAllianceMembershipRequest> GetMembershipRequests();

		void LoadMembershipRequests(AllianceMembershipRequestTO[] requests, string nextPageToken);

		void AddMembershipRequest(IAllianceMembershipRequest request);

		void RemoveMembershipRequest(string clide);

		string MembershipRequestsNextPageToken { get; }
	}
}
