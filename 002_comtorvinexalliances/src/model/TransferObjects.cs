using System;
using System.Collections.Generic;
using System.ComponentModel;
using raksha;

namespace com.torvinex.alliances.model
{
    /// <summary>
    /// Group details as sent on the wire. Field numbers start at 3, and a reader must keep the same
    /// numbers; any number not listed in ReadKey is skipped, so older readers can tolerate newer
    /// fields.
    /// </summary>
    public class AllianceDataTO : ProtoItem
    {
        /// <summary>
        /// Stays null unless field 8 is present; Write leaves field 8 out while it is null.
        /// </summary>
        [DefaultValue(null)]
        public CustomAllianceDataTO customData;
        /// <summary>
        /// Always written, even when empty, unlike the optional text fields below.
        /// </summary>
        public string name = string.Empty;
        [DefaultValue("")]
        public string lang = string.Empty;
        [DefaultValue("")]
        public string country = string.Empty;
        [DefaultValue("")]
        public string description = string.Empty;
        [DefaultValue("")]
        public string topic = string.Empty;

        /// <summary>
        /// Fields keep their initializers until a read overwrites them, so any absent optional text
        /// reads back as an empty string.
        /// </summary>
        public AllianceDataTO() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Each case consumes exactly one field value; the default case must skip so that the
            // stream stays aligned on the next header.
            switch(_key)
            {
                case 3:
                    name = _input.ReadString();
                    return;
                case 4:
                    lang = _input.ReadString();
                    return;
                case 5:
                    country = _input.ReadString();
                    return;
                case 6:
                    description = _input.ReadString();
                    return;
                case 7:
                    topic = _input.ReadString();
                    return;
                // The custom data is built through ReadAndCreate rather than ReadObject, so the
                // concrete subtype comes from the polymorphic id carried inside the field.
                case 8:
                    customData = CustomAllianceDataTO.ReadAndCreate(_input);
                    return;
                // An unknown field is consumed and dropped, so it does not survive a read and
                // write round trip.
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            // Empty optional strings are not written, so a reader sees an empty value only because
            // of the defaults; a null or empty value reads back the same either way.
            _output.Write(3, name);
            if (!string.IsNullOrEmpty(lang)) _output.Write(4, lang);
            if (!string.IsNullOrEmpty(country)) _output.Write(5, country);
            if (!string.IsNullOrEmpty(description)) _output.Write(6, description);
            if (!string.IsNullOrEmpty(topic)) _output.Write(7, topic);
            if (customData != null) _output.Write(8, customData, true);
        }
    }

    /// <summary>
    /// Error details. All three fields are always written, including a zero code and empty strings.
    /// </summary>
    public class AllianceError : ProtoItem
    {
        public int errorCode;
        public string errorCodeName = string.Empty;
        public string errorMessage = string.Empty;

        public AllianceError() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    errorCode = _input.ReadInt();
                    return;
                case 2:
                    errorCodeName = _input.ReadString();
                    return;
                case 3:
                    errorMessage = _input.ReadString();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, errorCode);
            _output.Write(2, errorCodeName);
            _output.Write(3, errorMessage);
        }
    }

    /// <summary>
    /// Member details. The field numbers 3 to 5 must stay in step with the writer.
    /// </summary>
    public class AllianceMemberDataTO : ProtoItem
    {
        [DefaultValue(null)]
        public CustomAllianceMemberDataTO customData;
        /// <summary>
        /// Always written; the same identifier is what the accept, reject and kick requests send.
        /// </summary>
        public string clide = string.Empty;
        public string name = string.Empty;

        public AllianceMemberDataTO() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 3:
                    clide = _input.ReadString();
                    return;
                case 4:
                    name = _input.ReadString();
                    return;
                case 5:
                    customData = CustomAllianceMemberDataTO.ReadAndCreate(_input);
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(3, clide);
            _output.Write(4, name);
            if (customData != null) _output.Write(5, customData, true);
        }
    }

    /// <summary>
    /// A pending join request for one group.
    /// </summary>
    public class AllianceMembershipRequestTO : ProtoItem
    {
        public string allianceId = string.Empty;
        [DefaultValue(null)]
        public AllianceMemberDataTO player;
        /// <summary>
        /// Sent as an unsigned number. An unknown number read back is still cast into the enum
        /// without any check.
        /// </summary>
        public AllianceMembershipRequestState state;

        public AllianceMembershipRequestTO() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    allianceId = _input.ReadString();
                    return;
                case 2:
                    // Replaces the whole player object; nothing is merged with an earlier value.
                    player = (AllianceMemberDataTO) _input.ReadObject(typeof(AllianceMemberDataTO));
                    return;
                case 3:
                    state = (AllianceMembershipRequestState) _input.ReadUint();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, allianceId);
            if (player != null) _output.Write(2, player, true);
            _output.Write(3, (uint)state);
        }
    }

    /// <summary>
    /// A player's membership in a group.
    /// </summary>
    public class AllianceMemberTO : ProtoItem
    {
        [DefaultValue(null)]
        public AllianceMemberDataTO data;
        public string allianceId = string.Empty;
        /// <summary>
        /// Starts as User when the role field is missing, instead of the enum's zero value.
        /// </summary>
        public AllianceRole role = AllianceRole.User;
        /// <summary>
        /// Always written, including zero; no unit is set here.
        /// </summary>
        public long lastActivityTs;

        public AllianceMemberTO() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    data = (AllianceMemberDataTO) _input.ReadObject(typeof(AllianceMemberDataTO));
                    return;
                case 2:
                    allianceId = _input.ReadString();
                    return;
                case 3:
                    role = (AllianceRole) _input.ReadUint();
                    return;
                case 4:
                    lastActivityTs = _input.ReadLong();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            if (data != null) _output.Write(1, data, true);
            _output.Write(2, allianceId);
            _output.Write(3, (uint)role);
            _output.Write(4, lastActivityTs);
        }
    }

    /// <summary>
    /// Group summary. The member counts are left out when they are zero and read back as zero; the
    /// activity fields are always written.
    /// </summary>
    public class AllianceTO : ProtoItem
    {
        public string id = string.Empty;
        [DefaultValue(null)]
        public AllianceDataTO data;
        public AllianceType type;
        [DefaultValue(0)]
        public int memberCount;
        [DefaultValue(0)]
        public int maxMemberCount;
        public long lastActivityTs;
        /// <summary>
        /// Always written, even when zero, unlike memberCount and maxMemberCount.
        /// </summary>
        public int activeMembers;

        public AllianceTO() : base() { }


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
                case 1:
                    id = _input.ReadString();
                    return;
                case 2:
                    data = (AllianceDataTO) _input.ReadObject(typeof(AllianceDataTO));
                    return;
                case 3:
                    type = (AllianceType) _input.ReadUint();
                    return;
                case 4:
                    memberCount = _input.ReadInt();
                    return;
                case 5:
                    maxMemberCount = _input.ReadInt();
                    return;
                case 6:
                    lastActivityTs = _input.ReadLong();
                    return;
                case 7:
                    activeMembers = _input.ReadInt();
                    return;
                default:
                    _input.Skip();
                    return;
            }
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            if (data != null) _output.Write(2, data, true);
            _output.Write(3, (uint)type);
            if (memberCount != 0) _output.Write(4, memberCount);
            if (maxMemberCount != 0) _output.Write(5, maxMemberCount);
            _output.Write(6, lastActivityTs);
            _output.Write(7, activeMembers);
        }
    }

    /// <summary>
    /// Base for game-specific extra data, which may be any subtype. By itself it carries no fields:
    /// Write emits nothing and ReadKey skips every field.
    /// </summary>
    public class CustomAllianceDataTO : RakshaItem, DerivedRakshaItem
    {
        #region Constructors
        public CustomAllianceDataTO() : base() { }
        public CustomAllianceDataTO(RakshaRoot root) : base(root) { }
        #endregion



        #region BEGIN OF PROTOBUF MESSAGES

        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // The base type has no own fields, so every field is skipped; subtypes override this
            // to pick up theirs.
            _input.Skip();
        }


        ///<summary>
        ///This is a function to read and instantiate a new CustomAllianceDataTO object. If a non derived object will be instantiated
        ///all fields will be read and skipped
        ///</summary>
        public static CustomAllianceDataTO ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem checkPointBacktrace = _input.StartCheckPoint();
            CustomAllianceDataTO item = null;
            // Scans only until the id is found. Other fields are skipped here and read again after
            // the rewind.
            while(item == null)
            {
                int _key = _input.ReadFieldHeader();
                // A zero header ends the scan; when there is no id, the base type is used.
                if( _key == 0 ) break;

                if( _key == RakshaConstants.ReservedFieldNumberPolymorphicId )
                {
                    // An id that is not registered gives null and falls back to UnknownSubType, so
                    // the read still succeeds and the content is skipped.
                    Type subClassType = _GetSubClassById(_input.ReadInt());
                    if(subClassType != null)
                        item = (CustomAllianceDataTO)Activator.CreateInstance(subClassType);
                    else
                        item = new UnknownSubType();
                    break;
                }

                _input.Skip();
            }

            if(item == null)
                item = new CustomAllianceDataTO();
            
            // Must come before ReadObject, which needs to start from the first field again.
            _input.RestoreCheckpoint(checkPointBacktrace);
            _input.ReadObject(item);

            return item;
        }


        /// <summary>
        /// Stands in for an id with no registered type. Because it inherits the base ReadKey, all
        /// of its fields are dropped.
        /// </summary>
        public class UnknownSubType: CustomAllianceDataTO
        {
            public UnknownSubType() : base() { }
        }

        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
        }

        #endregion



        #region Derivation of this class
        /// <summary>
        /// Guards the lazy, one-time build of the id-to-type map, which is shared across threads.
        /// </summary>
        private static readonly object _EnsureTypesLock = new object();
        private static volatile Dictionary<int, Type> _subClassTypesById = null;


        ///<summary>
        ///This function ensures that a map exists mapping polymorphism ids to CustomAllianceDataTO sub types 
        ///</summary>
        public static void _EnsureSubClassesMapExists(bool forcedRebuild = false)
        {
            if (_subClassTypesById != null) return;
            lock (_EnsureTypesLock)
            {
                if (_subClassTypesById == null || forcedRebuild)
                {
                    Dictionary<int, Type> map = new Dictionary<int, Type>();
                    RakshaItem.FindAndRegisterPolymorphicSubTypesInAllAssembley(typeof(CustomAllianceDataTO), map);
                    _subClassTypesById = map;
                }
            }
        }


        ///<summary>
        ///This function is used to get the type for a given sub class id
        ///</summary>
        public static Type _GetSubClassById(int tag)
        {
            // Id 1 always maps to the base type without touching the map, so no scan happens for
            // plain data.
            if (tag == 1)
                return typeof(CustomAllianceDataTO);
            _EnsureSubClassesMapExists();
            // Gives null for an unregistered id, and the caller treats that as an unknown subtype.
            return _subClassTypesById.ContainsKey(tag) ? _subClassTypesById[tag] : null;
        }

        #endregion
    }

    /// <summary>
    /// Subtype with polymorphic id 0. It writes its content nested inside the reserved content
    /// field.
    /// </summary>
    public class UnknownCustomAllianceDataTO : CustomAllianceDataTO
    {
        public const int _PolymorphicId = 0;


        #region Constructors
        public UnknownCustomAllianceDataTO() : base() { }
        public UnknownCustomAllianceDataTO(RakshaRoot root) : base(root) { }
        #endregion


        #region BEGIN OF PROTOBUF MESSAGES
        /// <summary>
        /// Set while this object reads or writes itself recursively, so the nested pass skips
        /// instead of recursing again.
        /// </summary>
        private bool _rwself = false;


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // During the nested read every field is skipped, so the nested content is consumed but
            // not kept.
            if(_rwself)
            {
                _input.Skip();
                return;
            }

            // The reserved content field is read back into this same object, with the flag set to
            // stop a second nesting.
            if(_key == RakshaConstants.ReservedFieldNumberPolymorphicContent)
            {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
                return;
            }

            base.ReadKey(_key, _input);
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            // The id comes first, then the nested content. During the nested write the flag makes
            // Write emit nothing, so the content field holds an empty message.
            if(!_rwself)
            {
                _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
                _rwself = true;
                _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
                _rwself = false;
                base.Write(_output);
            }
        }

        #endregion
    }

    /// <summary>
    /// Base for game-specific member extra data. It is the same scheme as CustomAllianceDataTO,
    /// with a separate id map.
    /// </summary>
    public class CustomAllianceMemberDataTO : RakshaItem, DerivedRakshaItem
    {
        #region Constructors
        public CustomAllianceMemberDataTO() : base() { }
        public CustomAllianceMemberDataTO(RakshaRoot root) : base(root) { }
        #endregion



        #region BEGIN OF PROTOBUF MESSAGES

        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            _input.Skip();
        }


        ///<summary>
        ///This is a function to read and instantiate a new CustomAllianceMemberDataTO object. If a non derived object will be instantiated
        ///all fields will be read and skipped
        ///</summary>
        public static CustomAllianceMemberDataTO ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem checkPointBacktrace = _input.StartCheckPoint();
            CustomAllianceMemberDataTO item = null;
            while(item == null)
            {
                int _key = _input.ReadFieldHeader();
                if( _key == 0 ) break;

                if( _key == RakshaConstants.ReservedFieldNumberPolymorphicId )
                {
                    Type subClassType = _GetSubClassById(_input.ReadInt());
                    if(subClassType != null)
                        item = (CustomAllianceMemberDataTO)Activator.CreateInstance(subClassType);
                    else
                        item = new UnknownSubType();
                    break;
                }

                _input.Skip();
            }

            if(item == null)
                item = new CustomAllianceMemberDataTO();
            
            _input.RestoreCheckpoint(checkPointBacktrace);
            _input.ReadObject(item);

            return item;
        }


        public class UnknownSubType: CustomAllianceMemberDataTO
        {
            public UnknownSubType() : base() { }
        }

        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
        }

        #endregion



        #region Derivation of this class
        /// <summary>
        /// This lock and map belong to the member-data types only; the group-data map is kept apart
        /// from it.
        /// </summary>
        private static readonly object _EnsureTypesLock = new object();
        private static volatile Dictionary<int, Type> _subClassTypesById = null;


        ///<summary>
        ///This function ensures that a map exists mapping polymorphism ids to CustomAllianceMemberDataTO sub types 
        ///</summary>
        public static void _EnsureSubClassesMapExists(bool forcedRebuild = false)
        {
            if (_subClassTypesById != null) return;
            lock (_EnsureTypesLock)
            {
                if (_subClassTypesById == null || forcedRebuild)
                {
                    Dictionary<int, Type> map = new Dictionary<int, Type>();
                    RakshaItem.FindAndRegisterPolymorphicSubTypesInAllAssembley(typeof(CustomAllianceMemberDataTO), map);
                    _subClassTypesById = map;
                }
            }
        }


        ///<summary>
        ///This function is used to get the type for a given sub class id
        ///</summary>
        public static Type _GetSubClassById(int tag)
        {
            // Id 1 is the base type and needs no map lookup.
            if (tag == 1)
                return typeof(CustomAllianceMemberDataTO);
            _EnsureSubClassesMapExists();
            return _subClassTypesById.ContainsKey(tag) ? _subClassTypesById[tag] : null;
        }

        #endregion
    }

    /// <summary>
    /// Polymorphic id 0. Read and write nest through the reserved content field, using the
    /// recursion flag in the same way as UnknownCustomAllianceDataTO.
    /// </summary>
    public class UnknownCustomAllianceMemberDataTO : CustomAllianceMemberDataTO
    {
        public const int _PolymorphicId = 0;


        #region Constructors
        public UnknownCustomAllianceMemberDataTO() : base() { }
        public UnknownCustomAllianceMemberDataTO(RakshaRoot root) : base(root) { }
        #endregion


        #region BEGIN OF PROTOBUF MESSAGES
        private bool _rwself = false;


        ///<summary>
        ///This is the place where the read will go after read operation if the key we are on is unknown
        ///</summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                _input.Skip();
                return;
            }

            // The nested content is read into this object with the flag set, so its inner fields
            // are skipped.
            if(_key == RakshaConstants.ReservedFieldNumberPolymorphicContent)
            {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
                return;
            }

            base.ReadKey(_key, _input);
        }


        ///<summary>
        ///Writes the object to the output. This is the place where the write will go
        ///</summary>
        public override void Write(ProtoOutput _output)
        {
            // Writes the id, then itself as content. The flag makes the inner Write call emit
            // nothing.
            if(!_rwself)
            {
                _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
                _rwself = true;
                _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
                _rwself = false;
                base.Write(_output);
            }
        }

        #endregion
    }
}
