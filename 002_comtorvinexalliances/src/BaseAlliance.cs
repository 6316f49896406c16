/*
 * Keeps a client-side model of one alliance: an AllianceTO backs the scalar properties, and typed
 * lists hold the members and membership requests, each matched by clide. Server arrays come in
 * through LoadMembers and LoadMembershipRequests, which update the object whose clide matches or
 * else create one with the parameterless constructor. AddMember and AddMembershipRequest add
 * single instances and reject a second instance with the same clide. Every object added through
 * the Internal methods gets BaseAlliance set to this alliance. Lookups by clide use a scratch
 * field per list, so a second lookup on the same list, started while one is running, throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	public class BaseAlliance<ALLIANCE_DATA_TYPE, MEMBER_TYPE, REQUEST_TYPE> : IAlliance
		where ALLIANCE_DATA_TYPE : CustomAllianceDataTO
		where MEMBER_TYPE : class, IAllianceMember, new()
		where REQUEST_TYPE : class, IAllianceMembershipRequest, new()
	{
		protected AllianceTO to;
		public readonly List<MEMBER_TYPE> Members = new List<MEMBER_TYPE>();
		public readonly List<REQUEST_TYPE> MemberRequests = new List<REQUEST_TYPE>();

		protected string membershipRequestsNextPageToken;

		public BaseAlliance()
		{
			// PopulateFromTO can later replace this with null, which is why the getters use ?. and
			// the setters call EnsureTo first.
			to = new AllianceTO();
		}

		public virtual AllianceTO PopulateToTO()
		{
			// Returns the stored instance itself, so changes a caller makes to it change this
			// model.
			return to;
		}

		public virtual void PopulateFromTO(AllianceTO alliance)
		{
			to = alliance;
		}

		public string Id => to?.id;

		public AllianceType Type
		{
			// With no TO the type reads as Open, the enum's zero value.
			get => to?.type ?? AllianceType.Open;

			set
			{
				EnsureTo();
				to.type = value;
			}
		}

		public virtual int MemberCount
		{
			// With no TO the count reads as 0.
			get => to?.memberCount ?? 0;
			set
			{
				EnsureTo();
				to.memberCount = value;
			}
		}

		public AllianceDataTO Data
		{
			get => to?.data;
			set
			{
				EnsureTo();
				to.data = value;
			}
		}

		public ALLIANCE_DATA_TYPE CustomData
		{
			// The as-cast gives null when customData is missing or of another type.
			get => (to?.data?.customData) as ALLIANCE_DATA_TYPE;
			set
			{
				EnsureData();
				to.data.customData = value;
			}
		}

		public virtual void LoadMembers(AllianceMemberTO[] members)
		{
			// Sizes the list up front for the incoming array; capacity is never reduced here, and
			// a null array throws on Length.
			if (Members.Capacity < members.Length) Members.Capacity = members.Length;

			// Indexes below unusedMembers hold old members not yet matched by the incoming array;
			// everything at or above it has been matched or is new.
			int unusedMembers = this.Members.Count;

			// Load or update all members
			foreach (var memberTO in members)
			{
				int memberIndex;
				MEMBER_TYPE existingOrNewMember = AddOrUpdateMember(memberTO, out memberIndex);
				// A new member is appended at index Count, which is never below unusedMembers, so
				// only old, unmatched members are moved. Example: with [A,B,C] and input [B,D], B
				// moves to give [A,C,B] with unusedMembers 2, D is appended to give [A,C,B,D], and
				// removing the first 2 leaves [B,D], in input order.
				if (memberIndex < unusedMembers)
				{
					// Move the found member behind the members not yet matched
					Members.RemoveAt(memberIndex);
					Members.Add(existingOrNewMember);
					unusedMembers--;
				}
			}

			// Remove all unused members
			if (unusedMembers > 0) Members.RemoveRange(0, unusedMembers);
		}

		public MEMBER_TYPE AddOrUpdateMember(AllianceMemberTO memberTo)
		{
			int memberIndex;
			return AddOrUpdateMember(memberTo, out memberIndex);
		}

		protected virtual MEMBER_TYPE AddOrUpdateMember(AllianceMemberTO memberTo, out int memberIndex)
		{
			// memberTo.data must not be null, or this throws before any lookup.
			memberIndex = FindMemberIndexByClide(memberTo.data.clide);
			if (memberIndex >= 0)
			{
				MEMBER_TYPE member = Members[memberIndex];
				member.PopulateFromTO(memberTo);
				return member;
			}
			MEMBER_TYPE newMember = new MEMBER_TYPE();
			newMember.PopulateFromTO(memberTo);
			// The index is taken before the add so it points at the appended slot, which
			// LoadMembers compares with unusedMembers.
			memberIndex = Members.Count;
			AddMemberInternal(newMember);
			return newMember;
		}

		public void AddMember(IAllianceMember member)
		{
			if (!(member is MEMBER_TYPE typedMember))
			{
				// A null member is ignored; a member of any other type throws.
				if (member == null) return;
				throw new Exception($"Expecting member to be of type {typeof(MEMBER_TYPE)} to add, but received {member.GetType()}");
			}

			int index = FindMemberIndexByClide(typedMember.Clide);
			if (index >= 0)
			{
				// Adding the same instance again does nothing; a different instance with the same
				// clide throws.
				if (Members[index] == member) return;
				throw new Exception($"Member with clide {typedMember.Clide} already exists in index {index}. Use AddOrUpdateMember() to update the TO instead.");
			}

			AddMemberInternal(typedMember);
		}

		protected virtual void AddMemberInternal(MEMBER_TYPE member)
		{
			// The back-reference is set before the member joins the list.
			member.BaseAlliance = this;
			Members.Add(member);
		}

		public virtual void RemoveMember(string clide)
		{
			// Removes every member with this clide and leaves their BaseAlliance as it was.
			Members.RemoveAll(m => m.Clide == clide);
		}

		public virtual IEnumerable<IAllianceMember> GetMembers()
		{
			// The cast is lazy, so changing Members while enumerating the result makes List throw.
			return Members.Cast<IAllianceMember>();
		}

		public virtual void LoadMembershipRequests(AllianceMembershipRequestTO[] requests, string nextPageToken)
		{
			// Requests are only added or updated here; ones absent from the array stay, so
			// successive pages accumulate.
			foreach (var requestTO in requests)
			{
				int requestIndex;
				AddOrUpdateMembershipRequest(requestTO, out requestIndex);
			}
			// The token is replaced on each load, including with null.
			membershipRequestsNextPageToken = nextPageToken;
		}

		private REQUEST_TYPE AddOrUpdateMembershipRequest(AllianceMembershipRequestTO requestTo, out int requestIndex)
		{
			// requestTo.player must not be null.
			requestIndex = FindMembershipRequestIndexByClide(requestTo.player.clide);
			if (requestIndex >= 0)
			{
				var request = MemberRequests[requestIndex];
				request.PopulateFromTO(requestTo);
				return request;
			}
			var newRequest = new REQUEST_TYPE();
			newRequest.PopulateFromTO(requestTo);
			requestIndex = MemberRequests.Count;
			AddMembershipRequestInternal(newRequest);
			return newRequest;
		}

		public virtual void AddMembershipRequest(IAllianceMembershipRequest request)
		{
			if (!(request is REQUEST_TYPE typedRequest))
			{
				if (request == null) return;
				throw new Exception($"Expecting membership request to be of type {typeof(REQUEST_TYPE)} to add, but received {request.GetType()}");
			}

			int index = FindMembershipRequestIndexByClide(typedRequest.Clide);
			if (index >= 0)
			{
				if (MemberRequests[index] == request) return;
				throw new Exception($"Membership Request with clide {typedRequest.Clide} already exists in index {index}. Use AddOrUpdateMembershipRequest() to update the TO instead.");
			}

			AddMembershipRequestInternal(typedRequest);
		}

		protected virtual void AddMembershipRequestInternal(REQUEST_TYPE request)
		{
			request.BaseAlliance = this;
			MemberRequests.Add(request);
		}

		public virtual void RemoveMembershipRequest(string clide)
		{
			// Removes only the first request with this clide and clears its back-reference before
			// dropping it.
			for (int i = 0; i < MemberRequests.Count; i++)
			{
				var request = MemberRequests[i];
				if (request.Clide == clide)
				{
					request.BaseAlliance = null;
					MemberRequests.RemoveAt(i);
					break;
				}
			}
		}

		public virtual IEnumerable<IAllianceMembershipRequest> GetMembershipRequests()
		{
			return MemberRequests.Cast<IAllianceMembershipRequest>();
		}

		private void EnsureData()
		{
			EnsureTo();
			if (to.data == null)
			{
				to.data = new AllianceDataTO();
			}
		}

		private void EnsureTo()
		{
			if (to == null)
			{
				to = new AllianceTO();
			}
		}

		private string _find_MemberByClide_clide;
		private int FindMemberIndexByClide(string clide)
		{
			// The clide is passed to the predicate through this field. If clide is null, the field
			// stays null during the search, so a nested call is not detected and members whose
			// Clide is null match.
			if (_find_MemberByClide_clide != null) throw new Exception("Already searching for member index, multithread problem?");
			_find_MemberByClide_clide = clide;
			// FindIndex returns -1 when no member matches.
			var result = Members.FindIndex(_Find_MemberByClide);
			_find_MemberByClide_clide = null;
			return result;
		}

		private bool _Find_MemberByClide(MEMBER_TYPE member)
		{
			return member.Clide == _find_MemberByClide_clide;
		}

		public string MembershipRequestsNextPageToken => membershipRequestsNextPageToken;

		private string _find_MembershipRequestByClide_clide;
		private int FindMembershipRequestIndexByClide(string clide)
		{
			// Same scheme as the member lookup, with its own field.
			if (_find_MembershipRequestByClide_clide != null) throw new Exception("Already searching for membership request index, multithread problem?");
			_find_MembershipRequestByClide_clide = clide;
			var result = MemberRequests.FindIndex(_Find_MembershipRequestByClide);
			_find_MembershipRequestByClide_clide = null;
			return result;
		}

		private bool _Find_MembershipRequestByClide(REQUEST_TYPE request)
		{
			return request.Clide == _find_MembershipRequestByClide_clide;
		}
	}
}
