/*
 * Defines game configuration records that convert to and from a keyed binary stream, with a
 * ReadKey/Write pair per class. ReadKey is called once for each key found in the input and assigns
 * the matching field. Write emits fields under the same key numbers, and most fields are left out
 * when they hold their default. References to other records are kept as id strings. Properties
 * marked JsonIgnore turn those ids into objects on demand through GetDb<GameConfig>() or
 * GetDb<LangConfig>(). Subclasses of Requirement, Reward and TutorialPhaseAction put their own
 * fields in a nested message under one key, and a _rwself flag routes each key to the right
 * switch.
 */
using com.torvinex.sharedlang;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.pangolin.config {
      /// <summary>
      /// Top-level record holding an id, an ordered list of tutorial phase ids and a list of stat
      /// conditions; only the ids of the phases are stored, the phases themselves are looked up
      /// when first read through tutorialPhases.
      /// </summary>
      public class OnboardingFlowTemplate : raksha.RakshaItem {
            /// <summary>
            /// Cache for tutorialPhases; null until the getter first resolves tutorialPhases_id,
            /// and replaced by the setter.
            /// </summary>
            private TutorialPhaseTemplate[] _tutorialPhases;
            public string id = System.String.Empty;
            /// <summary>
            /// Phase ids in their stored order; this array, not the resolved phases, is what
            /// ReadKey fills and Write emits.
            /// </summary>
            public string[] tutorialPhases_id = new System.String[0];
            /// <summary>
            /// The getter fills the cache from GameConfig only while it is null, so a later direct
            /// change to tutorialPhases_id does not change what it returns; assigning through the
            /// setter updates both the id array and the cache together.
            /// </summary>
            [JsonIgnore]
            public TutorialPhaseTemplate[] tutorialPhases { get { if (_tutorialPhases == null) { _tutorialPhases = GetDb<GameConfig>().GetTutorialPhasesList(tutorialPhases_id); } return _tutorialPhases; } set { tutorialPhases_id = _GetListIds<TutorialPhaseTemplate>(value, (o => { return o.id; }) ); _tutorialPhases = value; } }
            /// <summary>
            /// Nested records read and written whole under key 3; starts as an empty array so a
            /// record without key 3 still has a non-null list.
            /// </summary>
            public StatCondition[] conditions = new StatCondition[0];
            public OnboardingFlowTemplate() : base() {}
            public OnboardingFlowTemplate(RakshaRoot root) : base(root) { }
            /// <summary>
            /// Called for each key in the input; a field whose key never appears keeps its
            /// initializer value, so an empty input yields an empty id and empty arrays.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            this.id = _input.ReadString();
            break;
         case 2: 
            tutorialPhases_id = _input.ReadStrings();
            break;
         case 3: 
            conditions = (StatCondition[]) _input.ReadObjects(typeof(StatCondition));
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch      
      }
      /// <summary>
      /// id and the phase id array are emitted even when empty, while conditions is emitted only if
      /// non-null, so reading the output back restores the same three fields under keys 1, 2 and 3.
      /// </summary>
      public override void Write(ProtoOutput _output) {
	_output.Write(1, id);
		_output.Write(2, tutorialPhases_id);
		if (conditions != null) {
			_output.Write(3, conditions);
		}
      }
      }
      /// <summary>
      /// Tutorial phase action whose only own field, uiDialog, travels in a nested message under
      /// key 3, next to whatever the base class writes under its own keys.
      /// </summary>
      public class OpenDialogAction : com.torvinex.pangolin.config.TutorialPhaseAction {
            [System.ComponentModel.DefaultValueAttribute("")]
            public string uiDialog = System.String.Empty;
            /// <summary>
            /// True only while this object's nested message is being read or written; it tells
            /// ReadKey and Write whether they are handling the outer keys shared with the base
            /// class or the inner keys of this subclass.
            /// </summary>
            private bool _rwself;
            public OpenDialogAction() : base() {}
            public OpenDialogAction(RakshaRoot root) : base(root) { }
            /// <summary>
            /// Outer and inner keys live in separate number spaces, so inner key 1 here never
            /// clashes with a base class key 1; the flag decides which switch a key belongs to.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      if(_rwself) {
         switch (_key) {
            case 1: 
               this.uiDialog = _input.ReadString();
               break;
            default: // skip unknown values or unexpected wire types
               _input.Skip();
               break;
         } // switch
     } else {
         switch (_key) {
            case 3: 
               // Key 3 starts the nested message: the flag is set, ReadObject(this) feeds each
               // inner key back into this method (now taking the first branch), and the flag is
               // cleared so later outer keys go to the base class again.
               _rwself = true; _input.ReadObject(this); _rwself = false;
               break;
            default: // skip unknown values or unexpected wire types
               // Every outer key other than 3 belongs to the base class, which reads it or skips
               // it itself.
               base.ReadKey(_key, _input);
               break;
         } // switch
     }      
      }
      /// <summary>
      /// With the flag clear, the base fields are written first, then the object writes itself
      /// again under key 3; the inner call sees the flag set and emits only uiDialog, which stops
      /// the recursion after one level.
      /// </summary>
      public override void Write(ProtoOutput _output) {
     if(!_rwself) {
       base.Write(_output);
       _rwself=true; _output.Write(3, this, true); _rwself=false;
     } else {
		// An empty dialog name is left out; on reading, a missing key 1 leaves uiDialog at its
		// empty initializer, so the value survives the round trip.
		if (!(System.String.IsNullOrEmpty(uiDialog))) {
			_output.Write(1, uiDialog);
		}
     }
      }
      }
      /// <summary>
      /// Requirement built from a list of other requirements referenced by id; its own data sits in
      /// a nested message under outer key 4, using the same flag scheme as OpenDialogAction.
      /// </summary>
      public class OrListRequirement : com.torvinex.pangolin.config.Requirement {
            private Requirement[] _Requirements;
            private bool _rwself;
            public string[] Requirements_id = new System.String[0];
            /// <summary>
            /// Resolves Requirements_id through GameConfig the first time it is read and keeps the
            /// array; the setter stores both the ids taken from each element's id and the array.
            /// </summary>
            [JsonIgnore]
            public Requirement[] Requirements { get { if (_Requirements == null) { _Requirements = GetDb<GameConfig>().GetRequirementDatabaseList(Requirements_id); } return _Requirements; } set { Requirements_id = _GetListIds<Requirement>(value, (o => { return o.id; }) ); _Requirements = value; } }
            public OrListRequirement() : base() {}
            public OrListRequirement(RakshaRoot root) : base(root) { }
            protected override void ReadKey(int _key, ProtoInput _input) {
      if(_rwself) {
         switch (_key) {
            case 2: 
               Requirements_id = _input.ReadStrings();
               break;
            default: // skip unknown values or unexpected wire types
               _input.Skip();
               break;
         } // switch
     } else {
         switch (_key) {
            case 4: 
               // Outer key 4 opens the nested message, in which the requirement id list uses inner
               // key 2; any other outer key goes to Requirement's own reader.
               _rwself = true; _input.ReadObject(this); _rwself = false;
               break;
            default: // skip unknown values or unexpected wire types
               base.ReadKey(_key, _input);
               break;
         } // switch
     }      
      }
      public override void Write(ProtoOutput _output) {
     if(!_rwself) {
       base.Write(_output);
       _rwself=true; _output.Write(4, this, true); _rwself=false;
     } else {
		// The id list is always written inside the nested message, so an empty list still produces
		// key 2 with no entries.
		_output.Write(2, Requirements_id);
     }
      }
      }
      /// <summary>
      /// One level of a pickup; it can name a buff, a transformation vehicle and a drone by id,
      /// carry an inline resource, and set two flags; PickupTemplate holds these as its
      /// pickupLevels list.
      /// </summary>
      public class PickupProgressionItem : raksha.RakshaItem {
            private BuffTemplate _buff;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string buff_id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(null)]
            public com.torvinex.pangolin.config.Resource resource;
            private VehicleTemplate _transformation;
            private DroneTemplate _drone;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string transformation_id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string drone_id = System.String.Empty;
            /// <summary>
            /// Each single reference property asks _IsPropertyDirty, given the cached object and
            /// the current id, whether to fetch again from GameConfig; the setter stores the
            /// object's id, or an empty string for null, so the id and the cache are set together.
            /// </summary>
            [JsonIgnore]
            public BuffTemplate buff { get { if (_IsPropertyDirty(_buff, buff_id)) { _buff = GetDb<GameConfig>().GetBuffDatabaseById( buff_id ); } return _buff; } set { buff_id = (value == null) ? System.String.Empty : value.id; _buff = value; } }
            [JsonIgnore]
            public VehicleTemplate transformation { get { if (_IsPropertyDirty(_transformation, transformation_id)) { _transformation = GetDb<GameConfig>().GetTransformationVehicleDatabaseById( transformation_id ); } return _transformation; } set { transformation_id = (value == null) ? System.String.Empty : value.id; _transformation = value; } }
            [JsonIgnore]
            public DroneTemplate drone { get { if (_IsPropertyDirty(_drone, drone_id)) { _drone = GetDb<GameConfig>().GetDroneDatabaseById( drone_id ); } return _drone; } set { drone_id = (value == null) ? System.String.Empty : value.id; _drone = value; } }
            [System.ComponentModel.DefaultValueAttribute(false)]
            public bool randomOwnedDrone = false;
            [System.ComponentModel.DefaultValueAttribute(false)]
            public bool randomOwnedTransformation = false;
            public PickupProgressionItem() : base() {}
            public PickupProgressionItem(RakshaRoot root) : base(root) { }
            /// <summary>
            /// Each key maps to exactly one field; keys outside 1 to 6 are skipped, so data written
            /// with extra keys can still be read.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            buff_id = _input.ReadString();
            break;
         case 2: 
            // The resource is built from its own nested message as a fresh object of the given
            // type.
            this.resource = (com.torvinex.pangolin.config.Resource)_input.ReadObject(typeof(com.torvinex.pangolin.config.Resource));
            break;
         case 3: 
            this.transformation_id = _input.ReadString();
            break;
         case 4: 
            this.drone_id = _input.ReadString();
            break;
         case 5: 
            this.randomOwnedDrone = _input.ReadBool();
            break;
         case 6: 
            this.randomOwnedTransformation = _input.ReadBool();
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch      
      }
      /// <summary>
      /// Every field is written only when it differs from its initializer, so a level with nothing
      /// set produces no keys at all and reads back identical.
      /// </summary>
      public override void Write(ProtoOutput _output) {
	if (!(System.String.IsNullOrEmpty(buff_id))) {
		_output.Write(1, buff_id);
	}
		if(resource!=null) {
			_output.Write(2, resource, true);
		}
	if (!(System.String.IsNullOrEmpty(transformation_id))) {
		_output.Write(3, transformation_id);
	}
	if (!(System.String.IsNullOrEmpty(drone_id))) {
		_output.Write(4, drone_id);
	}
	// The two flags default to false and are written only when true, so a missing key 5 or 6 on
	// reading means false.
	if (randomOwnedDrone) {
		_output.Write(5, randomOwnedDrone);
	}
	if (randomOwnedTransformation) {
		_output.Write(6, randomOwnedTransformation);
	}
      }
      }
      /// <summary>
      /// Describes a pickup: its prefab, size, sound, motion settings, magnet behavior, duration,
      /// linked stat and upgrade type, plus a list of per-level settings.
      /// </summary>
      public class PickupTemplate : raksha.RakshaItem {
            public string id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string prefab = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(0f)]
            public float worldSize = 0f;
            [System.ComponentModel.DefaultValueAttribute(com.torvinex.pangolin.config.UpgradeType.None)]
            public com.torvinex.pangolin.config.UpgradeType upgradeRef = com.torvinex.pangolin.config.UpgradeType.None;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string collectSound = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(false)]
            public bool rotate = false;
            [System.ComponentModel.DefaultValueAttribute(0f)]
            public float speed = 0f;
            /// <summary>
            /// Defaults to true, unlike the other flags, so Write records it only when it is false.
            /// </summary>
            [System.ComponentModel.DefaultValueAttribute(true)]
            public bool affectedByMagnet = true;
            public com.torvinex.pangolin.config.PickupProgressionItem[] pickupLevels = new PickupProgressionItem[0];
            /// <summary>
            /// Defaults to 5 seconds' worth of units as stored; Write omits it at exactly 5f, and a
            /// reader that finds no key 21 keeps 5f.
            /// </summary>
            [System.ComponentModel.DefaultValueAttribute(5f)]
            public float duration = 5f;
            [System.ComponentModel.DefaultValueAttribute(com.torvinex.pangolin.config.StatType.None)]
            public com.torvinex.pangolin.config.StatType stat = com.torvinex.pangolin.config.StatType.None;
            [System.ComponentModel.DefaultValueAttribute(VerticalPickupMotionType.Physics)]
            public VerticalPickupMotionType verticalMotionType = VerticalPickupMotionType.Physics;
            [System.ComponentModel.DefaultValueAttribute(HorizontalPickupMotionType.Physics)]
            public HorizontalPickupMotionType horizontalMotionType = HorizontalPickupMotionType.Physics;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string boostedPrefab = System.String.Empty;
            public PickupTemplate() : base() {}
            public PickupTemplate(RakshaRoot root) : base(root) { }
            /// <summary>
            /// Keys come in three groups (1 to 11, 20 to 22, 30 to 32); each switch's default hands
            /// the key to the next group, and only a key missing from all three reaches Skip, for
            /// example key 2, 4, 9 or 12.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            this.id = _input.ReadString();
            break;
         case 3: 
            this.prefab = _input.ReadString();
            break;
         case 5: 
            this.worldSize = _input.ReadFloat();
            break;
         case 6: 
            // Enums travel as unsigned integers and are cast back here; Write casts them to uint,
            // so the two sides must keep the same enum numbering.
            this.upgradeRef = (com.torvinex.pangolin.config.UpgradeType)_input.ReadUint();
            break;
         case 7: 
            this.collectSound = _input.ReadString();
            break;
         case 8: 
            this.rotate = _input.ReadBool();
            break;
         case 10: 
            this.speed = _input.ReadFloat();
            break;
         case 11: 
            this.affectedByMagnet = _input.ReadBool();
            break;
         default:
      switch (_key) {
         case 20: 
            // The whole level list is read in one step and replaces the initial empty array.
            pickupLevels = (com.torvinex.pangolin.config.PickupProgressionItem[]) _input.ReadObjects(typeof(com.torvinex.pangolin.config.PickupProgressionItem));
            break;
         case 21: 
            this.duration = _input.ReadFloat();
            break;
         case 22: 
            this.stat = (com.torvinex.pangolin.config.StatType)_input.ReadUint();
            break;
         default:
      switch (_key) {
         case 30: 
            this.verticalMotionType = (VerticalPickupMotionType)_input.ReadUint();
            break;
         case 31: 
            this.horizontalMotionType = (HorizontalPickupMotionType)_input.ReadUint();
            break;
         case 32: 
            this.boostedPrefab = _input.ReadString();
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch 
    // This break ends the middle switch's default case after the innermost switch has handled the
    // key.
    break;
      } // switch 
    // This break ends the outermost switch's default case, so no key falls through into another
    // case.
    break;
      } // switch      
      }
      /// <summary>
      /// The id is always written; every other field is written only when it differs from its
      /// initializer, so defaults cost no space and are restored by the initializers on reading.
      /// </summary>
      public override void Write(ProtoOutput _output) {
	_output.Write(1, id);
	if (!(System.String.IsNullOrEmpty(prefab))) {
		_output.Write(3, prefab);
	}
	if (worldSize != 0f) {
		_output.Write(5, worldSize);
	}
	if (upgradeRef != com.torvinex.pangolin.config.UpgradeType.None) {
		_output.Write(6, (uint) upgradeRef);
	}
	if (!(System.String.IsNullOrEmpty(collectSound))) {
		_output.Write(7, collectSound);
	}
	if (rotate) {
		_output.Write(8, rotate);
	}
	if (speed != 0f) {
		_output.Write(10, speed);
	}
	// Written only when false, because true is the default the reader starts from.
	if (!affectedByMagnet) {
		_output.Write(11, affectedByMagnet);
	}
	// The level list is written whenever it is non-null, including an empty array.
	if (pickupLevels != null) {
		_output.Write(20, pickupLevels);
	}
	// Compared exactly to 5f; any other float, even one very close to it, is written.
	if (duration != 5f) {
		_output.Write(21, duration);
	}
	if (stat != com.torvinex.pangolin.config.StatType.None) {
		_output.Write(22, (uint) stat);
	}
	if (verticalMotionType != VerticalPickupMotionType.Physics) {
		_output.Write(30, (uint) verticalMotionType);
	}
	if (horizontalMotionType != HorizontalPickupMotionType.Physics) {
		_output.Write(31, (uint) horizontalMotionType);
	}
	if (!(System.String.IsNullOrEmpty(boostedPrefab))) {
		_output.Write(32, boostedPrefab);
	}
      }
      }
      /// <summary>
      /// Reward that names a PlayerBuffTemplate by id; the id sits in a nested message under outer
      /// key 2 and is handled with the same _rwself scheme as the other subclasses.
      /// </summary>
      public class PlayerBuffReward : com.torvinex.pangolin.config.Reward {
            private PlayerBuffTemplate _PlayerBuff;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string PlayerBuff_id = System.String.Empty;
            private bool _rwself;
            /// <summary>
            /// Uses the template's capitalized Id field, because PlayerBuffTemplate names its key
            /// field Id rather than id.
            /// </summary>
            [JsonIgnore]
            public PlayerBuffTemplate PlayerBuff { get { if (_IsPropertyDirty(_PlayerBuff, PlayerBuff_id)) { _PlayerBuff = GetDb<GameConfig>().GetPlayerBuffTemplateById( PlayerBuff_id ); } return _PlayerBuff; } set { PlayerBuff_id = (value == null) ? System.String.Empty : value.Id; _PlayerBuff = value; } }
            public PlayerBuffReward() : base() {}
            public PlayerBuffReward(RakshaRoot root) : base(root) { }
            protected override void ReadKey(int _key, ProtoInput _input) {
      if(_rwself) {
         switch (_key) {
            case 1: 
               PlayerBuff_id = _input.ReadString();
               break;
            default: // skip unknown values or unexpected wire types
               _input.Skip();
               break;
         } // switch
     } else {
         switch (_key) {
            case 2: 
               // Outer key 2 opens the nested message, in which inner key 1 carries PlayerBuff_id;
               // other outer keys belong to Reward.
               _rwself = true; _input.ReadObject(this); _rwself = false;
               break;
            default: // skip unknown values or unexpected wire types
               base.ReadKey(_key, _input);
               break;
         } // switch
     }      
      }
      public override void Write(ProtoOutput _output) {
     if(!_rwself) {
       base.Write(_output);
       _rwself=true; _output.Write(2, this, true); _rwself=false;
     } else {
		// Written even when empty, so the nested message always carries key 1.
		_output.Write(1, PlayerBuff_id);
     }
      }
      }
      /// <summary>
      /// Buff definition made of whole-number percentage bonuses, a duration, a race limit, a merge
      /// flag and a tag reference; IsEndOfRaceBuff is true when any of the three end-of-race
      /// percentages is above zero, so XP 10 with the others 0 gives true, while negative values
      /// never count.
      /// </summary>
      public class PlayerBuffTemplate : raksha.RakshaItem {
            public string Id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 KeyRechargeRateBonusPercent = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 EndOfRaceSoftCurrency1BonusPercent = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 DurationSeconds = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 EndOfRacePremiumBonusPercent = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 EndOfRaceXPBonusPercent = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 JobRechargeRateBonusPercent = 0;
            [System.ComponentModel.DefaultValueAttribute(false)]
            public bool AddToExistingBuff = false;
            private Tag _Tag;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string Tag_id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 PermanentCashBonusPercent = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 RaceAmountLimit = 0;
            /// <summary>
            /// Resolved through GameConfig by Tag_id using the same dirty check as the other single
            /// references.
            /// </summary>
            [JsonIgnore]
            public Tag Tag { get { if (_IsPropertyDirty(_Tag, Tag_id)) { _Tag = GetDb<GameConfig>().GetTagById( Tag_id ); } return _Tag; } set { Tag_id = (value == null) ? System.String.Empty : value.id; _Tag = value; } }
            public PlayerBuffTemplate() : base() {}
            /// <summary>A buff that adds a share of what a race earned when the race ends.</summary>
            public bool IsEndOfRaceBuff() { return EndOfRaceSoftCurrency1BonusPercent > 0 || EndOfRacePremiumBonusPercent > 0 || EndOfRaceXPBonusPercent > 0; }
            public PlayerBuffTemplate(RakshaRoot root) : base(root) { }
            /// <summary>
            /// The integer fields are read with ReadIntZ and written with WriteZ; the read and
            /// write forms must match for every key, or the numbers come back changed.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            this.Id = _input.ReadString();
            break;
         case 2: 
            this.KeyRechargeRateBonusPercent = _input.ReadIntZ();
            break;
         case 3: 
            this.EndOfRaceSoftCurrency1BonusPercent = _input.ReadIntZ();
            break;
         case 4: 
            this.DurationSeconds = _input.ReadIntZ();
            break;
         case 5: 
            this.EndOfRacePremiumBonusPercent = _input.ReadIntZ();
            break;
         case 6: 
            this.EndOfRaceXPBonusPercent = _input.ReadIntZ();
            break;
         case 7: 
            this.JobRechargeRateBonusPercent = _input.ReadIntZ();
            break;
         case 8: 
            this.AddToExistingBuff = _input.ReadBool();
            break;
         case 9: 
            this.Tag_id = _input.ReadString();
            break;
         case 10: 
            this.PermanentCashBonusPercent = _input.ReadIntZ();
            break;
         case 11: 
            this.RaceAmountLimit = _input.ReadIntZ();
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch      
      }
      /// <summary>
      /// Id is always written; every integer is written only when nonzero, and the flag only when
      /// true, so an unset buff writes key 1 alone.
      /// </summary>
      public override void Write(ProtoOutput _output) {
		_output.Write(1, Id);
	if (KeyRechargeRateBonusPercent != 0) {
		_output.WriteZ(2, KeyRechargeRateBonusPercent);
	}
	if (EndOfRaceSoftCurrency1BonusPercent != 0) {
		_output.WriteZ(3, EndOfRaceSoftCurrency1BonusPercent);
	}
	if (DurationSeconds != 0) {
		_output.WriteZ(4, DurationSeconds);
	}
	if (EndOfRacePremiumBonusPercent != 0) {
		_output.WriteZ(5, EndOfRacePremiumBonusPercent);
	}
	if (EndOfRaceXPBonusPercent != 0) {
		_output.WriteZ(6, EndOfRaceXPBonusPercent);
	}
	if (JobRechargeRateBonusPercent != 0) {
		_output.WriteZ(7, JobRechargeRateBonusPercent);
	}
	if (AddToExistingBuff) {
		_output.Write(8, AddToExistingBuff);
	}
	if (!(System.String.IsNullOrEmpty(Tag_id))) {
		_output.Write(9, Tag_id);
	}
	if (PermanentCashBonusPercent != 0) {
		_output.WriteZ(10, PermanentCashBonusPercent);
	}
	if (RaceAmountLimit != 0) {
		_output.WriteZ(11, RaceAmountLimit);
	}
      }
      }
      /// <summary>
      /// Display data for a custom level reward: an icon string and a reference to a translated
      /// name.
      /// </summary>
      public class PlayerLevelGenericRewardTemplate : raksha.RakshaItem {
            private com.torvinex.sharedlang.Translation _Name;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string Icon = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string Name_id = System.String.Empty;
            /// <summary>
            /// Unlike the other references, the name is looked up in LangConfig rather than
            /// GameConfig.
            /// </summary>
            [JsonIgnore]
            public Translation Name { get { if (_IsPropertyDirty(_Name, Name_id)) { _Name = GetDb<LangConfig>().GetTranslationById( Name_id ); } return _Name; } set { Name_id = (value == null) ? System.String.Empty : value.id; _Name = value; } }
            public PlayerLevelGenericRewardTemplate() : base() {}
            public PlayerLevelGenericRewardTemplate(RakshaRoot root) : base(root) { }
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            this.Icon = _input.ReadString();
            break;
         case 2: 
            this.Name_id = _input.ReadString();
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch      
      }
      /// <summary>
      /// Both strings are omitted when empty, so a record with neither writes nothing and reads
      /// back as two empty strings.
      /// </summary>
      public override void Write(ProtoOutput _output) {
	if (!(System.String.IsNullOrEmpty(Icon))) {
		_output.Write(1, Icon);
	}
	if (!(System.String.IsNullOrEmpty(Name_id))) {
		_output.Write(2, Name_id);
	}
      }
      }
      /// <summary>
      /// One player level: the XP it needs, the resources it grants, scale factors per currency,
      /// and ids or an embedded record used to show the reward.
      /// </summary>
      public class PlayerLevelTemplate : raksha.RakshaItem {
            public string id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 Level = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 XpRequired = 0;
            public com.torvinex.pangolin.config.Resource[] Rewards = new Resource[0];
            /// <summary>
            /// The reward scales default to 1f, and Write omits any scale equal to 1f; a reader
            /// finding no key for a scale keeps 1f.
            /// </summary>
            [System.ComponentModel.DefaultValueAttribute(1f)]
            public float RewardScaleSoftCurrency1 = 1f;
            [System.ComponentModel.DefaultValueAttribute(1f)]
            public float RewardScalePremium = 1f;
            [System.ComponentModel.DefaultValueAttribute(1f)]
            public float RewardScaleXp = 1f;
            private VehicleTemplate _DisplayVehicleReward;
            private VehicleTemplate _DisplayTransformationReward;
            private ChestTemplate _DisplayChestReward;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string DisplayVehicleReward_id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string DisplayTransformationReward_id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string DisplayChestReward_id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(false)]
            public bool RefreshFuel = false;
            [System.ComponentModel.DefaultValueAttribute(null)]
            public com.torvinex.pangolin.config.PlayerLevelGenericRewardTemplate DisplayCustomReward;
            [System.ComponentModel.DefaultValueAttribute(1f)]
            public float RewardScaleEventCurrency1 = 1f;
            [JsonIgnore]
            public VehicleTemplate DisplayVehicleReward { get { if (_IsPropertyDirty(_DisplayVehicleReward, DisplayVehicleReward_id)) { _DisplayVehicleReward = GetDb<GameConfig>().GetPlayerVehicleDatabaseById( DisplayVehicleReward_id ); } return _DisplayVehicleReward; } set { DisplayVehicleReward_id = (value == null) ? System.String.Empty : value.id; _DisplayVehicleReward = value; } }
            [JsonIgnore]
            public VehicleTemplate DisplayTransformationReward { get { if (_IsPropertyDirty(_DisplayTransformationReward, DisplayTransformationReward_id)) { _DisplayTransformationReward = GetDb<GameConfig>().GetTransformationVehicleDatabaseById( DisplayTransformationReward_id ); } return _DisplayTransformationReward; } set { DisplayTransformationReward_id = (value == null) ? System.String.Empty : value.id; _DisplayTransformationReward = value; } }
            [JsonIgnore]
            public ChestTemplate DisplayChestReward { get { if (_IsPropertyDirty(_DisplayChestReward, DisplayChestReward_id)) { _DisplayChestReward = GetDb<GameConfig>().GetChestDatabaseById( DisplayChestReward_id ); } return _DisplayChestReward; } set { DisplayChestReward_id = (value == null) ? System.String.Empty : value.id; _DisplayChestReward = value; } }
            public PlayerLevelTemplate() : base() {}
            public PlayerLevelTemplate(RakshaRoot root) : base(root) { }
            /// <summary>
            /// Key numbers do not follow field order: RewardScaleEventCurrency1 is key 11 and
            /// RefreshFuel key 12, and Write uses the same numbers.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            this.id = _input.ReadString();
            break;
         case 2: 
            this.Level = _input.ReadIntZ();
            break;
         case 3: 
            this.XpRequired = _input.ReadIntZ();
            break;
         case 4: 
            // The whole reward list is read at once and replaces the initial empty array.
            Rewards = (com.torvinex.pangolin.config.Resource[]) _input.ReadObjects(typeof(Resource));
            break;
         case 5: 
            this.RewardScaleSoftCurrency1 = _input.ReadFloat();
            break;
         case 6: 
            this.RewardScalePremium = _input.ReadFloat();
            break;
         case 7: 
            this.RewardScaleXp = _input.ReadFloat();
            break;
         case 8: 
            this.DisplayVehicleReward_id = _input.ReadString();
            break;
         case 9: 
            this.DisplayTransformationReward_id = _input.ReadString();
            break;
         case 10: 
            this.DisplayChestReward_id = _input.ReadString();
            break;
         case 11: 
            this.RewardScaleEventCurrency1 = _input.ReadFloat();
            break;
         case 12: 
            this.RefreshFuel = _input.ReadBool();
            break;
         case 13: 
            // The custom reward is an embedded record read from its nested message, not an id
            // reference.
            this.DisplayCustomReward = (com.torvinex.pangolin.config.PlayerLevelGenericRewardTemplate)_input.ReadObject(typeof(com.torvinex.pangolin.config.PlayerLevelGenericRewardTemplate));
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch      
      }
      /// <summary>
      /// id is always written, Level and XpRequired use WriteZ to match ReadIntZ, and other fields
      /// are written only when they differ from their initializers.
      /// </summary>
      public override void Write(ProtoOutput _output) {
	_output.Write(1, id);
	if (Level != 0) {
		_output.WriteZ(2, Level);
	}
	if (XpRequired != 0) {
		_output.WriteZ(3, XpRequired);
	}
	if (Rewards != null) {
		_output.Write(4, Rewards);
	}
	if (RewardScaleSoftCurrency1 != 1f) {
		_output.Write(5, RewardScaleSoftCurrency1);
	}
	if (RewardScalePremium != 1f) {
		_output.Write(6, RewardScalePremium);
	}
	if (RewardScaleXp != 1f) {
		_output.Write(7, RewardScaleXp);
	}
	if (!(System.String.IsNullOrEmpty(DisplayVehicleReward_id))) {
		_output.Write(8, DisplayVehicleReward_id);
	}
	if (!(System.String.IsNullOrEmpty(DisplayTransformationReward_id))) {
		_output.Write(9, DisplayTransformationReward_id);
	}
	if (!(System.String.IsNullOrEmpty(DisplayChestReward_id))) {
		_output.Write(10, DisplayChestReward_id);
	}
	if (RewardScaleEventCurrency1 != 1f) {
		_output.Write(11, RewardScaleEventCurrency1);
	}
	if (RefreshFuel) {
		_output.Write(12, RefreshFuel);
	}
		// Written only when present; a missing key 13 leaves DisplayCustomReward null.
		if(DisplayCustomReward!=null) {
			_output.Write(13, DisplayCustomReward, true);
		}
      }
      }
      /// <summary>
      /// Groups a list of upgrade options under an id; the list is written whenever it is non-null,
      /// including when empty.
      /// </summary>
      public class PlayerUpgrades : raksha.RakshaItem {
            public string id = System.String.Empty;
            public UpgradeItem[] upgradeOptions = new UpgradeItem[0];
            public PlayerUpgrades() : base() {}
            public PlayerUpgrades(RakshaRoot root) : base(root) { }
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            this.id = _input.ReadString();
            break;
         case 2: 
            upgradeOptions = (com.torvinex.pangolin.config.UpgradeItem[]) _input.ReadObjects(typeof(UpgradeItem));
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch      
      }
      public override void Write(ProtoOutput _output) {
		_output.Write(1, id);
		if (upgradeOptions != null) {
			_output.Write(2, upgradeOptions);
		}
      }
      }
      /// <summary>
      /// Projectile definition with prefab, speed, damage, size, hit count and an optional on-hit
      /// buff referenced by id.
      /// </summary>
      public class ProjectileTemplate : raksha.RakshaItem {
            public string id = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string prefab = System.String.Empty;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 speed = 0;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 damage = 0;
            private BuffTemplate _onHitBuff;
            [System.ComponentModel.DefaultValueAttribute(0f)]
            public float worldSize = 0f;
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 allowedHits = 0;
            [System.ComponentModel.DefaultValueAttribute("")]
            public string onHitBuff_id = System.String.Empty;
            [JsonIgnore]
            public BuffTemplate onHitBuff { get { if (_IsPropertyDirty(_onHitBuff, onHitBuff_id)) { _onHitBuff = GetDb<GameConfig>().GetBuffDatabaseById( onHitBuff_id ); } return _onHitBuff; } set { onHitBuff_id = (value == null) ? System.String.Empty : value.id; _onHitBuff = value; } }
            public ProjectileTemplate() : base() {}
            public ProjectileTemplate(RakshaRoot root) : base(root) { }
            /// <summary>
            /// Integer fields here use ReadInt, matching the plain Write calls below rather than
            /// the Z forms; key 2 has no case and is skipped.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
         case 1: 
            this.id = _input.ReadString();
            break;
         case 3: 
            this.prefab = _input.ReadString();
            break;
         case 4: 
            this.speed = _input.ReadInt();
            break;
         case 5: 
            this.damage = _input.ReadInt();
            break;
         case 6: 
            this.onHitBuff_id = _input.ReadString();
            break;
         case 7: 
            this.worldSize = _input.ReadFloat();
            break;
         case 8: 
            this.allowedHits = _input.ReadInt();
            break;
        default: // skip unknown values or unexpected wire types
           _input.Skip();
           break;
      } // switch      
      }
      /// <summary>
      /// id is always written, and each other field only when it differs from zero or the empty
      /// string.
      /// </summary>
      public override void Write(ProtoOutput _output) {
	_output.Write(1, id);
	if (!(System.String.IsNullOrEmpty(prefab))) {
		_output.Write(3, prefab);
	}
	if (speed != 0) {
		_output.Write(4, speed);
	}
	if (damage != 0) {
		_output.Write(5, damage);
	}
	if (!(System.String.IsNullOrEmpty(onHitBuff_id))) {
		_output.Write(6, onHitBuff_id);
	}
	if (worldSize != 0f) {
		_output.Write(7, worldSize);
	}
	if (allowedHits != 0) {
		_output.Write(8, allowedHits);
	}
      }
      }
      /// <summary>
      /// Requirement holding a purchase limit and the kind of purchase record it counts; both live
      /// in a nested message under outer key 9.
      /// </summary>
      public class PurchaseLimitRequirement : com.torvinex.pangolin.config.Requirement {
            [System.ComponentModel.DefaultValueAttribute(0)]
            public Int32 MaxPurchases = 0;
            [System.ComponentModel.DefaultValueAttribute(com.torvinex.pangolin.config.PurchaseRecordType.ShopItemId)]
            public com.torvinex.pangolin.config.PurchaseRecordType ItemType = com.torvinex.pangolin.config.PurchaseRecordType.ShopItemId;
            private bool _rwself;
            public PurchaseLimitRequirement() : base() {}
            public PurchaseLimitRequirement(RakshaRoot root) : base(root) { }
            /// <summary>
            /// Inside the nested message, key 1 is handled by the first switch and key 2 by the
            /// second one reached through its default; any other inner key is skipped.
            /// </summary>
            protected override void ReadKey(int _key, ProtoInput _input) {
      if(_rwself) {
         switch (_key) {
            case 1: 
               this.MaxPurchases = _input.ReadInt();
               break;
            default:
         switch (_key) {
            case 2: 
               this.ItemType = (com.torvinex.pangolin.config.PurchaseRecordType)_input.ReadUint();
               break;
            default: // skip unknown values or unexpected wire types
               _input.Skip();
               break;
         } // switch
     break;
         } // switch
     } else {
         switch (_key) {
            case 9: 
               // Outer key 9 sets the flag so the nested keys reach the branch above, and clears
               // it afterwards.
               _rwself = true; _input.ReadObject(this); _rwself = false;
               break;
            default: // skip unknown values or unexpected wire types
               base.ReadKey(_key, _input);
               break;
         } // switch
     }      
      }
      /// <summary>
      /// Outer Write sends Requirement's fields, then this object under key 9; the inner pass
      /// writes MaxPurchases only when nonzero and ItemType only when it is not ShopItemId.
      /// </summary>
      public override void Write(ProtoOutput _output) {
     if(!_rwself) {
       base.Write(_output);
       _rwself=true; _output.Write(9, this, true); _rwself=false;
     } else {
	if (MaxPurchases != 0) {
		_output.Write(1, MaxPurchases);
	}
	if (ItemType != com.torvinex.pangolin.config.PurchaseRecordType.ShopItemId) {
		_output.Write(2, (uint) ItemType);
	}
     }
      }
      }
}
