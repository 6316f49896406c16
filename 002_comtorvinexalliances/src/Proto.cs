/*
 * Wraps alliance transfer objects in editable domain objects. An Alliance reads and writes its
 * type, info and id straight through its AllianceTO. Its member list is kept apart as
 * AllianceMember wrappers built from AllianceMemberTO items. Load and Save swap in or hand back
 * the same TO reference, so edits made through the properties show up in what Save returns.
 * Members take no part in that TO round trip and change only through LoadMembers, AddMember and
 * RemoveMember.
 */
using com.torvinex.alliances.model;
using System;
using System.Collections.Generic;

namespace com.torvinex.alliances
{
    public class Alliance : IAlliance
    {
        /// <summary>
        /// Backing transfer object; every property goes straight to it, and Load replaces it
        /// wholesale.
        /// </summary>
        protected AllianceTO to;
        public readonly List<IAllianceMember> Members = new List<IAllianceMember>();
        public Alliance()
        {
            // Info is created up front so that Info on a fresh alliance is not null before any
            // Load.
            to = new AllianceTO
            {
                info = new AllianceInfoTO()
            };
        }

        /// <summary>
        /// Read-only here; the id only arrives through a TO passed to Load.
        /// </summary>
        public string Id
        {
            get { return to.id; }
        }

        public AllianceType Type
        {
            get
            {
                return to.type;
            }

            set
            {
                to.type = value;
            }
        }

        public AllianceInfoTO Info
        {
            get
            {
                return to.info;
            }

            set
            {
                to.info = value;
            }
        }
        /// <summary>
        /// Keeps the given reference rather than a copy, so later changes on either side are
        /// shared; Members is left as it was.
        /// </summary>
        public virtual void Load(AllianceTO alliance)
        {
            this.to = alliance;
        }
        public virtual AllianceTO Save()
        {
            return to;
        }


        public void LoadMembers(AllianceMemberTO[] members)
        {
            // Drops any earlier members; the array must not be null, since its Length is read
            // below.
            Members.Clear();
            // Raising capacity once avoids repeated resizing while adding, e.g. loading 50 members
            // into an empty list.
            if (Members.Capacity < members.Length)
            {
                Members.Capacity = members.Length;
            }

            for (int i = 0; i < members.Length; i++)
            {
                var item = members[i];
                Members.Add(new AllianceMember(item));
            }
        }

        public void AddMember(IAllianceMember member)
        {
           Members.Add(member);
        }

        public void RemoveMember(string clide)
        {
            // Removes every entry with that clide, so duplicates all go; members without a player
            // have a null Clide and match only a null argument.
            Members.RemoveAll(m => m.Clide == clide);

        }

        public IEnumerable<IAllianceMember> GetMembers()
        {
            return Members;
        }
    }

    public class AllianceMember : IAllianceMember
    {

        /// <summary>
        /// Held by reference; PopulateFromTO swaps it and PopulateToTO returns it unchanged.
        /// </summary>
        AllianceMemberTO to;

        public AllianceMember(AllianceMemberTO to)
        {
            this.to = to;
        }

        public AllianceMember()
        {
            to = new AllianceMemberTO();
        }

        public string Clide
        {
            get
            {
                // A member without a player reports null instead of throwing.
                if(to.player == null)
                {
                    return null;
                }

                return to.player.clide;
            }
            set
            {
                // Setting clide or name creates the player object on demand, so a member built
                // with no player can still be filled in.
                if (to.player == null)
                {
                    to.player = new AlliancePlayerTO();
                }
                to.player.clide = value;
            }
        }

        public string Name
        {
            get
            {
                if (to.player == null)
                {
                    return null;
                }

                return to.player.name;
            }
            set
            {
                if (to.player == null)
                {
                    to.player = new AlliancePlayerTO();
                }
                to.player.name = value;
            }
        }

        public AllianceRole Role
        {
            get
            {
                return to.role;
            }

            set
            {
                if (to.player == null)
                {
                    to.player = new AlliancePlayerTO();
                }
                to.role = value;
            }
        }

        public string AllianceId
        {
            get
            {

                return to.allianceId;
            }
            set
            {
                to.allianceId = value;
            }
        }

        public void PopulateFromTO(AllianceMemberTO to)
        {
            this.to = to;
        }

        public AllianceMemberTO PopulateToTO()
        {
            return to;
        }
    }
}
