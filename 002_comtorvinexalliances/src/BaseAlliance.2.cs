namespace com.torvinex.alliances
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using com.torvinex.alliances.model;
    using System.Diagnostics.CodeAnalysis;
    using com.torvinex.common.pangolin.match;
    using raksha;
    /// <summary>
	/// Generic class to handle interacting with the Alliance objects returned from the Pangolin Alliances API.
    /// This object holds onto the TO that was used to create it, the list of members for that alliance
    /// and gives some convenience type conversion functions.
	/// </summary>
    public class BaseAlliance<ALLIANCE_DATA_TYPE,MEMBER_TYPE> : IAlliance
        where ALLIANCE_DATA_TYPE : CustomAllianceDataTO
        where MEMBER_TYPE : class, IAllianceMember, new() {

        /// <summary>
		/// The data used to initialize the Alliance. 
		/// </summary>
        protected AllianceTO to;

        /// <summary>
        /// The list is readonly, so its reference never changes; LoadMembers and RemoveMember
        /// change its contents in place, and callers holding it see those changes.
        /// </summary>
        public readonly List<MEMBER_TYPE> Members = new List<MEMBER_TYPE>();

        public BaseAlliance() {
            to = new AllianceTO();
        }

        /// <summary>
        /// Converts this wrapper back to a TO object.
        /// </summary>
        public virtual AllianceTO PopulateToTO() {
            // This returns the held object itself, not a copy, so changes made through the setters
            // are visible in it.
            return to;
        }

        /// <summary>
        /// Creates an Alliance from a TO.
        /// </summary>
        public virtual void PopulateFromTO(AllianceTO alliance) {
            // The object is held by reference, and a null argument is accepted; the getters then
            // fall back to their defaults and the setters create a fresh TO.
            to = alliance;
        }

        /// <summary>
        /// Retrieves the alliance id.
        /// </summary>
        public String Id
        {
            get { return to == null ? null : to.id; }
        }

        /// <summary>
		/// The type of the alliance. 
		/// </summary>
        public AllianceType Type
        {
            // With no TO, the type reads as Open and the count as 0 rather than throwing.
            get { return to == null ? AllianceType.Open : to.type; }
            set{ EnsureTo(); to.type = value;}
        }

        /// <summary>
        /// Returns the alliance member count.
        /// </summary>
        public int MemberCount
        {
            get { return to == null ? 0 : to.memberCount; }
            set {EnsureTo(); to.memberCount = value;}
        }

        /// <summary>
		/// Holds the emblem information and custom data for the alliance.
		/// </summary>
        public AllianceDataTO Data
        {
            get { return to == null ? null : to.data; }
            set{ EnsureTo(); to.data = value;}
        }

        /// <summary>
        /// Retrieves the custom data object.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is just for generic support.")]
        public ALLIANCE_DATA_TYPE CustomData
        {
            // Returns null when the TO or its data is missing, or when the stored custom data is
            // not an ALLIANCE_DATA_TYPE.
            get { return to == null || to.data == null ? null : to.data.customData as ALLIANCE_DATA_TYPE; }
            // Creates the TO and its data object on demand so a value can be assigned to a fresh
            // alliance.
            set {EnsureData();to.data.customData = value;}
        }

        /// <summary>
		/// Initializes the handler with a list of alliance members.
		/// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is just for generic support.")]
        public void LoadMembers(AllianceMemberTO[] members) {

            // Replaces any existing members. A null array throws at members.Length after the list
            // has already been cleared.
            Members.Clear();
            // Growing the capacity once avoids repeated reallocations while adding; the capacity
            // is never shrunk.
            if ( Members.Capacity < members.Length ) {
                Members.Capacity = members.Length;
            }

            foreach ( AllianceMemberTO member in members ) {
                var mMember = new MEMBER_TYPE();
                mMember.PopulateFromTO(member);
                // Going through AddMember sets each member's back-reference to this alliance.
                AddMember(mMember);
            }
        }

        /// <summary>
        /// Adds a member to the alliance in memory. Does not affect server state.
        /// </summary>
        public void AddMember(IAllianceMember member) {
            var typedMember = member as MEMBER_TYPE;
            // A null member is ignored silently, while a member of the wrong concrete type throws.
            if ( typedMember == null ) {
                if ( member != null ) {
                    throw new Exception("Expecting member to be of type " + typeof(MEMBER_TYPE) + " to add, but received " + member.GetType());
                }
                return;
            }

            //Setup the reference link (so the member can reference alliance stuff like leader is)
            typedMember.BaseAlliance = this;

            // Duplicates are not checked, so the same member can appear twice in the list.
            Members.Add(typedMember);
        }

        /// <summary>
        /// Removes a member from the alliance in memory.  Does not affect server state.
        /// </summary>
        public void RemoveMember(String clide) {
            // Removes every member whose Clide matches, so duplicates are removed too; no match
            // leaves the list unchanged.
            Members.RemoveAll(m => m.Clide == clide);
        }

        /// <summary>
		/// Retrieves all alliance members from this handler.
		/// </summary>
        public IEnumerable<IAllianceMember> GetMembers() {
            // Cast gives a lazy view over the list, so changing the list while enumerating the
            // result throws.
            return Members.Cast<IAllianceMember>();
        }

        /// <summary>
        /// Ensures the Data object exists.
        /// </summary>
        private void EnsureData() {
            EnsureTo();
            if ( to.data == null ) {
                to.data = new AllianceDataTO();
            }
        }

        /// <summary>
        /// Ensures the to exists.
        /// </summary>
        private void EnsureTo() {
            if ( to == null ) {
                to = new AllianceTO();
            }
        }
    }
}
