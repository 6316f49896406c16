/*
 * Defines serializable transfer objects for alliance info and alliance players, each reading
 * fields by numeric key and writing them back under the same keys. ReadAndCreate first scans ahead
 * from a checkpoint for a polymorphic id field to pick the concrete type. It then rewinds and
 * reads the whole object into that instance. The map from polymorphic id to subtype is built
 * lazily by scanning assemblies, with id 1 fixed to the base type. The Unknown classes write
 * polymorphic id 0 and nest their own content in a reserved field, using a flag that makes the
 * nested pass write nothing and skip every field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using raksha;
namespace com.torvinex.alliances.model {
  public class AllianceInfoTO : RakshaItem, DerivedRakshaItem {
    public string name = string.Empty;
    /// <summary>
    /// Fields other than name have an empty default, and Write leaves them out when empty, so an
    /// absent key reads back as the empty initializer.
    /// </summary>
    [DefaultValue("")]
    public string lang = string.Empty;
    [DefaultValue("")]
    public string country = string.Empty;
    [DefaultValue("")]
    public string description = string.Empty;
    [DefaultValue("")]
    public string topic = string.Empty;
    public AllianceInfoTO() { }
    public AllianceInfoTO(RakshaRoot root) : base(root) { }
    /// <summary>
    /// Keys 3 to 7 map to the five string fields; any other key is skipped, so unknown fields do
    /// not stop the read.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 3: name = _input.ReadString(); break;
        case 4: lang = _input.ReadString(); break;
        case 5: country = _input.ReadString(); break;
        case 6: description = _input.ReadString(); break;
        case 7: topic = _input.ReadString(); break;
        default: _input.Skip(); break;
      }
    }
    static readonly object _EnsureTypesLock = new object();
    /// <summary>
    /// Volatile, so the null check outside the lock sees a map published by another thread.
    /// </summary>
    static volatile Dictionary<int, Type> _subClassTypesById;
    public static AllianceInfoTO ReadAndCreate(ProtoInput _input) {
      var _cp = _input.StartCheckPoint();
      AllianceInfoTO _c = null;
      // Only looks for the polymorphic id; a key of 0 ends the scan with no type chosen.
      while (_c == null) {
        int _key = _input.ReadFieldHeader();
        if (_key == 0) {
          break;
        } else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicId) {
          var _t = _GetSubClassById(_input.ReadInt());
          // An id with no registered type still yields an instance, of UnknownSubType, so reading
          // carries on.
          _c = _t == null ? new UnknownSubType() : (AllianceInfoTO)Activator.CreateInstance(_t);
          break;
        }
        // Fields ahead of the id are skipped here and read again after the rewind.
        _input.Skip();
      }
      if (_c == null) {
        _c = new AllianceInfoTO();
      }
      // Rewinding lets ReadObject see every field from the start, including those passed over
      // during the scan.
      _input.RestoreCheckpoint(_cp);
      _input.ReadObject((RakshaItem)_c);
      return _c;
    }
    public override void Write(ProtoOutput _output) {
      // Name is written even when empty; the other strings only when non-empty, e.g. an empty
      // topic leaves key 7 out.
      _output.Write(3, name);
      if (!string.IsNullOrEmpty(lang)) {
        _output.Write(4, lang);
      }
      if (!string.IsNullOrEmpty(country)) {
        _output.Write(5, country);
      }
      if (!string.IsNullOrEmpty(description)) {
        _output.Write(6, description);
      }
      if (!string.IsNullOrEmpty(topic)) {
        _output.Write(7, topic);
      }
    }
    public static void _EnsureSubClassesMapExists(bool forcedRebuild = false) {
      // Fast path with no locking once the map exists.
      if (_subClassTypesById != null) { return; }
      lock (_EnsureTypesLock) {
        // Checked again inside the lock so that two threads racing here build the map only once.
        if (_subClassTypesById == null || forcedRebuild) {
          Dictionary<int, Type> map = new Dictionary<int, Type>();
          RakshaItem.FindAndRegisterPolymorphicSubTypesInAllAssembley(typeof(AllianceInfoTO), map);
          _subClassTypesById = map;
        }
      }
    }
    public static Type _GetSubClassById(int tag) {
      // Id 1 stands for the base type and never touches the map.
      if (tag == 1) {
        return typeof(AllianceInfoTO);
      } else {
        _EnsureSubClassesMapExists();
        if (_subClassTypesById.ContainsKey(tag)) {
          return _subClassTypesById[tag];
        }
      }
      // Null makes ReadAndCreate fall back to UnknownSubType.
      return null;
    }
    public class UnknownSubType : AllianceInfoTO {
      public UnknownSubType() { }
    }
  }
  public class UnknownAllianceInfoTO : AllianceInfoTO {
    public const int _PolymorphicId = 0;
    /// <summary>
    /// True while this object's own content is being read or written inside the reserved content
    /// field.
    /// </summary>
    bool _rwself;
    public UnknownAllianceInfoTO() { }
    public UnknownAllianceInfoTO(RakshaRoot root) : base(root) { }
    protected override void ReadKey(int _key, ProtoInput _input) {
      // During the nested read every field is skipped, so fields are taken only from the outer
      // level.
      if (_rwself) {
        _input.Skip();
      } else {
        // The content field starts a nested read of this same object, and the flag is cleared
        // afterwards so that later keys go to the base reader.
        if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
          _rwself = true;
          _input.ReadObject(this);
          _rwself = false;
        } else {
          base.ReadKey(_key, _input);
        }
      }
    }
    public override void Write(ProtoOutput _output) {
      if (_rwself) {
      } else {
        // Order on output: polymorphic id 0, then the nested content, then the base fields at the
        // outer level.
        _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
        _rwself = true;
        _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
        _rwself = false;
        base.Write(_output);
      }
    }
  }
  /// <summary>
  /// Same read and type-selection scheme as AllianceInfoTO with keys 3 and 4, but Write always
  /// emits both strings, even when empty.
  /// </summary>
  public class AlliancePlayerTO : RakshaItem, DerivedRakshaItem {
    public string clide = string.Empty;
    public string name = string.Empty;
    public AlliancePlayerTO() { }
    public AlliancePlayerTO(RakshaRoot root) : base(root) { }
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 3: clide = _input.ReadString(); break;
        case 4: name = _input.ReadString(); break;
        default: _input.Skip(); break;
      }
    }
    static readonly object _EnsureTypesLock = new object();
    static volatile Dictionary<int, Type> _subClassTypesById;
    public static AlliancePlayerTO ReadAndCreate(ProtoInput _input) {
      var _cp = _input.StartCheckPoint();
      AlliancePlayerTO _c = null;
      while (_c == null) {
        int _key = _input.ReadFieldHeader();
        if (_key == 0) {
          break;
        } else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicId) {
          var _t = _GetSubClassById(_input.ReadInt());
          // As for alliance info, an unregistered id falls back to UnknownSubType so the read can
          // finish.
          _c = _t == null ? new UnknownSubType() : (AlliancePlayerTO)Activator.CreateInstance(_t);
          break;
        }
        _input.Skip();
      }
      if (_c == null) {
        _c = new AlliancePlayerTO();
      }
      _input.RestoreCheckpoint(_cp);
      _input.ReadObject((RakshaItem)_c);
      return _c;
    }
    public override void Write(ProtoOutput _output) {
      _output.Write(3, clide);
      _output.Write(4, name);
    }
    public static void _EnsureSubClassesMapExists(bool forcedRebuild = false) {
      if (_subClassTypesById != null) { return; }
      lock (_EnsureTypesLock) {
        if (_subClassTypesById == null || forcedRebuild) {
          Dictionary<int, Type> map = new Dictionary<int, Type>();
          RakshaItem.FindAndRegisterPolymorphicSubTypesInAllAssembley(typeof(AlliancePlayerTO), map);
          _subClassTypesById = map;
        }
      }
    }
    public static Type _GetSubClassById(int tag) {
      if (tag == 1) {
        return typeof(AlliancePlayerTO);
      } else {
        _EnsureSubClassesMapExists();
        if (_subClassTypesById.ContainsKey(tag)) {
          return _subClassTypesById[tag];
        }
      }
      return null;
    }
    public class UnknownSubType : AlliancePlayerTO {
      public UnknownSubType() { }
    }
  }
  public class UnknownAlliancePlayerTO : AlliancePlayerTO {
    public const int _PolymorphicId = 0;
    bool _rwself;
    public UnknownAlliancePlayerTO() { }
    public UnknownAlliancePlayerTO(RakshaRoot root) : base(root) { }
    protected override void ReadKey(int _key, ProtoInput _input) {
      // Same flag scheme as UnknownAllianceInfoTO: the nested pass skips every field, and only
      // outer-level keys reach the base reader.
      if (_rwself) {
        _input.Skip();
      } else {
        if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
          _rwself = true;
          _input.ReadObject(this);
          _rwself = false;
        } else {
          base.ReadKey(_key, _input);
        }
      }
    }
    public override void Write(ProtoOutput _output) {
      if (_rwself) {
      } else {
        _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
        _rwself = true;
        _output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
        _rwself = false;
        base.Write(_output);
      }
    }
  }
}
