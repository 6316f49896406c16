/*
 * Describes one special event as configuration data: text ids, art names, currencies, colours, a
 * mission id list and four timestamps, all kept as plain fields that ReadKey and Write map to
 * numbered protocol keys. Write leaves out most fields that hold their default, so ReadKey relies
 * on the field initializers to restore them. The properties without the _id suffix turn the stored
 * ids into objects on demand: translations come from the LangConfig database and missions from the
 * GameConfig database, each cached in a private field. The DateTime properties convert the
 * millisecond fields to and from dates counted from RakshaConstants.Epoch.
 */
using System;
using raksha;
using JsonFx.Json;
using com.torvinex.sharedlang;
using System.ComponentModel;
using System.Linq;

namespace com.torvinex.pangolin.config
{
	// Template for a special event
	public class EventTemplate : RakshaItem
	{
		/// <summary>
		/// Written on every Write call, even when empty, unlike most of the fields below.
		/// </summary>
		public string id = string.Empty;
		[DefaultValue("")]
		public string Name_id = string.Empty;
		[DefaultValue("")]
		public string Desc_id = string.Empty;
		[DefaultValue(EventMissionType.Sequence)]
		public EventMissionType MissionType = EventMissionType.Sequence;

		/// <summary>
		/// Ids of the event's missions; the EventMissions property resolves them and its setter
		/// rewrites this array. Always written, even when empty.
		/// </summary>
		public string[] EventMissions_id = new string[0];
		public RewardWeightingOverride[] RewardWeightingOverrides = new RewardWeightingOverride[0];
		[DefaultValue("")]
		public string Image = string.Empty;
		[DefaultValue(false)]
		public bool Enabled;
		[DefaultValue(0)]
		public int MinPlayerLevel;
		[DefaultValue("")]
		public string CharacterSprite = string.Empty;
		[DefaultValue("")]
		public string CharacterBgSprite = string.Empty;
		[DefaultValue("")]
		public string VehicleSprite = string.Empty;
		/// <summary>
		/// Defaults to true, so Write emits key 18 only when this is false, and ReadKey leaves it
		/// true when the key is absent.
		/// </summary>
		[DefaultValue(true)]
		public bool MustGoOnlineToStart = true;
		[DefaultValue("")]
		public string MissionStampSprite = string.Empty;
		[DefaultValue("")]
		public string AllMissionsCompleted_id = string.Empty;
		[DefaultValue("")]
		public string EventEnded_id = string.Empty;
		[DefaultValue(null)]
		public OnboardingFlowTemplate IntroFlow;
		[DefaultValue(null)]
		public OnboardingFlowTemplate OutroFlow;
		[DefaultValue("")]
		public string PickupCurrency_General = string.Empty;
		[DefaultValue("")]
		public string PickupCurrency1 = string.Empty;
		[DefaultValue("")]
		public string PickupCurrency2 = string.Empty;
		[DefaultValue("")]
		public string PickupCurrency3 = string.Empty;
		[DefaultValue("")]
		public string EventVehiclePrefab = string.Empty;
		[DefaultValue("")]
		public string EventBigVehiclePrefab = string.Empty;
		[DefaultValue("")]
		public string CarTexture = string.Empty;
		[DefaultValue("")]
		public string Colour1 = string.Empty;
		[DefaultValue("")]
		public string Colour2 = string.Empty;
		[DefaultValue("")]
		public string Colour3 = string.Empty;
		[DefaultValue("")]
		public string DecalSprite = string.Empty;
		[DefaultValue("")]
		public string DecalTint = string.Empty;

		//The time that the event should be shown.
		[DefaultValue(0L)]
		public long ShowDateMsecs;
		
		//The time the event will start. Time events can be started.
		[DefaultValue(0L)]
		public long StartDateMsecs;
		
		//The time the event will end. No missions can be completed after this time.
		[DefaultValue(0L)]
		public long EndDateMsecs;
		
		//The time that the event should be hide. This allows previously started events to finish without having to delete them.
		[DefaultValue(0L)]
		public long HideDateMsecs;

		[DefaultValue("")]
		public string ClonedFromEventId = string.Empty;
		public string[] ClonedByEventIds = new string[0];	// Note: the client doesn't require this

		/// <summary>
		/// Caches for the translation properties below; each getter reloads its cache when
		/// _IsPropertyDirty reports it against the matching _id field, and each setter sets the id
		/// and the cache together.
		/// </summary>
		private Translation _Name;
		private Translation _Desc;
		private Translation _AllMissionsCompleted;
		private Translation _EventEnded;

		/// <summary>
		/// The parameterless constructor gives the base class no root; the other passes a
		/// RakshaRoot on.
		/// </summary>
		public EventTemplate()	{}
		public EventTemplate(RakshaRoot root) : base(root) {}

		[JsonIgnore]
		public Translation Name
		{
			get
			{
				if (_IsPropertyDirty (_Name, Name_id))
				{
					_Name = GetDb<LangConfig>().GetTranslationById(Name_id);
				}
				return _Name;
			}
			set
			{
				// Setting null clears the id to an empty string, which Write then leaves out of
				// key 2.
				Name_id = value == null ? string.Empty : value.id;
				_Name = value;
			}
		}

		[JsonIgnore]
		public Translation Desc
		{
			get
			{
				if (_IsPropertyDirty (_Desc, Desc_id))
				{
					_Desc = GetDb<LangConfig>().GetTranslationById(Desc_id);
				}
				return _Desc;
			}
			set
			{
				Desc_id = value == null ? string.Empty : value.id;
				_Desc = value;
			}
		}

		public DateTime ShowDate
		{
			get
			{
				// Example: a ShowDateMsecs of 90000 gives Epoch plus one minute thirty seconds; an
				// unset value of 0 reads back as Epoch itself.
				return RakshaConstants.Epoch.AddMilliseconds(ShowDateMsecs);
			}
			set
			{
				// TotalMilliseconds is a double, and the cast to long drops the fraction toward
				// zero, so 1.7 ms is stored as 1.
				ShowDateMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return RakshaConstants.Epoch.AddMilliseconds(StartDateMsecs);
			}
			set
			{
				StartDateMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return RakshaConstants.Epoch.AddMilliseconds(EndDateMsecs);
			}
			set
			{
				EndDateMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		public DateTime HideDate
		{
			get
			{
				return RakshaConstants.Epoch.AddMilliseconds(HideDateMsecs);
			}
			set
			{
				HideDateMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		[JsonIgnore]
		private MissionTemplate[] _EventMissions ;

		[JsonIgnore]
		public MissionTemplate[] EventMissions
		{
			get
			{
				// Loads only while the cache is null; assigning EventMissions_id directly after
				// the first load is not reflected here until the setter replaces the cache.
				if(_EventMissions == null)
				{
					_EventMissions = GetDb<GameConfig>().GetMissionDatabaseList(EventMissions_id);
				}
				return _EventMissions;
			}
			set
			{
				// Keeps the id array and the cache in step, taking each mission's id through
				// _GetListIds.
				EventMissions_id = _GetListIds<MissionTemplate>(value, o => o.id);
				_EventMissions = value;
			}
		}

		[JsonIgnore]
		public Translation AllMissionsCompleted
		{
			get
			{
				if (_IsPropertyDirty (_AllMissionsCompleted, AllMissionsCompleted_id))
				{
					_AllMissionsCompleted = GetDb<LangConfig>().GetTranslationById(AllMissionsCompleted_id);
				}
				return _AllMissionsCompleted;
			}
			set
			{
				AllMissionsCompleted_id = value == null ? string.Empty : value.id;
				_AllMissionsCompleted = value;
			}
		}

		[JsonIgnore]
		public Translation EventEnded
		{
			get
			{
				if (_IsPropertyDirty (_EventEnded, EventEnded_id))
				{
					_EventEnded = GetDb<LangConfig>().GetTranslationById(EventEnded_id);
				}
				return _EventEnded;
			}
			set
			{
				EventEnded_id = value == null ? string.Empty : value.id;
				_EventEnded = value;
			}
		}
		/// <summary>
		/// Sets one field per key, reading the value with the same type that Write used for that
		/// key; keys with no case are skipped so the rest of the stream can still be read.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				id = _input.ReadString();
				break;
			case 2:
				Name_id = _input.ReadString();
				break;
			case 3:
				Desc_id = _input.ReadString();
				break;
			case 4:
				ShowDateMsecs = _input.ReadLong();
				break;
			case 5:
				StartDateMsecs = _input.ReadLong();
				break;
			case 6:
				EndDateMsecs = _input.ReadLong();
				break;
			case 7:
				HideDateMsecs = _input.ReadLong();
				break;
			case 9:
				// Stored as an unsigned integer and cast back to the enum; Write sends it only
				// when it differs from Sequence.
				MissionType = (EventMissionType)_input.ReadUint();
				break;
			case 10:
				EventMissions_id = _input.ReadStrings();
				break;
			case 11:
				// Builds RewardWeightingOverride items from the stream and casts the result to
				// their array type.
				RewardWeightingOverrides = (RewardWeightingOverride[])_input.ReadObjects(typeof(RewardWeightingOverride));
				break;
			case 12:
				Image = _input.ReadString();
				break;
			case 13:
				Enabled = _input.ReadBool();
				break;
			case 14:
				MinPlayerLevel = _input.ReadInt();
				break;
			case 15:
				CharacterSprite = _input.ReadString();
				break;
			case 16:
				CharacterBgSprite = _input.ReadString();
				break;
			case 17:
				VehicleSprite = _input.ReadString();
				break;
			case 18:
				MustGoOnlineToStart = _input.ReadBool();
				break;
			case 19:
				MissionStampSprite = _input.ReadString();
				break;
			case 20:
				AllMissionsCompleted_id = _input.ReadString();
				break;
			case 21:
				EventEnded_id = _input.ReadString();
				break;
			case 22:
				IntroFlow = (OnboardingFlowTemplate) _input.ReadObject(typeof(OnboardingFlowTemplate));
				break;
			case 23:
				OutroFlow = (OnboardingFlowTemplate) _input.ReadObject(typeof(OnboardingFlowTemplate));
				break;
			case 24:
				PickupCurrency_General = _input.ReadString();
				break;
			case 25:
				PickupCurrency1 = _input.ReadString();
				break;
			case 26:
				PickupCurrency2 = _input.ReadString();
				break;
			case 27:
				PickupCurrency3 = _input.ReadString();
				break;
			case 28:
				EventVehiclePrefab = _input.ReadString();
				break;
			case 29:
				EventBigVehiclePrefab = _input.ReadString();
				break;
			case 30:
				CarTexture = _input.ReadString();
				break;
			case 31:
				Colour1 = _input.ReadString();
				break;
			case 32:
				Colour2 = _input.ReadString();
				break;
			case 33:
				Colour3 = _input.ReadString();
				break;
			case 34:
				DecalSprite = _input.ReadString();
				break;
			case 35:
				DecalTint = _input.ReadString();
				break;
			case 36:
				ClonedFromEventId = _input.ReadString();
				break;
			case 37:
				ClonedByEventIds = _input.ReadStrings();
				break;
			default:
				_input.Skip();
				break;
			}
		}
		
		/// <summary>
		/// Writes each field under the key ReadKey expects; most fields are skipped when empty,
		/// zero, false or null, so a reader sees them at their initial values. Key numbers must
		/// stay aligned with ReadKey when fields are added.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(Name_id)) _output.Write(2, Name_id);
			if (!string.IsNullOrEmpty(Desc_id)) _output.Write(3, Desc_id);
			if (ShowDateMsecs != 0) _output.Write(4, ShowDateMsecs);
			if (StartDateMsecs != 0) _output.Write(5, StartDateMsecs);
			if (EndDateMsecs != 0) _output.Write(6, EndDateMsecs);
			if (HideDateMsecs != 0) _output.Write(7, HideDateMsecs);
			if (MissionType != EventMissionType.Sequence) _output.Write(9, (uint)MissionType);
			_output.Write(10, EventMissions_id);
			// A null array writes nothing, and ReadKey then keeps the empty array from the
			// initializer.
			if (RewardWeightingOverrides != null) _output.Write(11, (ProtoItem[])RewardWeightingOverrides);
			if (!string.IsNullOrEmpty(Image)) _output.Write(12, Image);
			if (Enabled) _output.Write(13, Enabled);
			if (MinPlayerLevel != 0) _output.Write(14, MinPlayerLevel);
			if (!string.IsNullOrEmpty(CharacterSprite)) _output.Write(15, CharacterSprite);
			if (!string.IsNullOrEmpty(CharacterBgSprite)) _output.Write(16, CharacterBgSprite);
			if (!string.IsNullOrEmpty(VehicleSprite)) _output.Write(17, VehicleSprite);
			if (!MustGoOnlineToStart) _output.Write(18, MustGoOnlineToStart);
			if (!string.IsNullOrEmpty(MissionStampSprite)) _output.Write(19, MissionStampSprite);
			if (!string.IsNullOrEmpty(AllMissionsCompleted_id)) _output.Write(20, AllMissionsCompleted_id);
			if (!string.IsNullOrEmpty(EventEnded_id)) _output.Write(21, EventEnded_id);
			if (IntroFlow != null) _output.Write(22, IntroFlow, true);
			if (OutroFlow != null) _output.Write(23, OutroFlow, true);
			if (!string.IsNullOrEmpty(PickupCurrency_General)) _output.Write(24, PickupCurrency_General);
			if (!string.IsNullOrEmpty(PickupCurrency1)) _output.Write(25, PickupCurrency1);
			if (!string.IsNullOrEmpty(PickupCurrency2)) _output.Write(26, PickupCurrency2);
			if (!string.IsNullOrEmpty(PickupCurrency3)) _output.Write(27, PickupCurrency3);
			if (!string.IsNullOrEmpty(EventVehiclePrefab)) _output.Write(28, EventVehiclePrefab);
			if (!string.IsNullOrEmpty(EventBigVehiclePrefab)) _output.Write(29, EventBigVehiclePrefab);
			if (!string.IsNullOrEmpty(CarTexture)) _output.Write(30, CarTexture);
			if (!string.IsNullOrEmpty(Colour1)) _output.Write(31, Colour1);
			if (!string.IsNullOrEmpty(Colour2)) _output.Write(32, Colour2);
			if (!string.IsNullOrEmpty(Colour3)) _output.Write(33, Colour3);
			if (!string.IsNullOrEmpty(DecalSprite)) _output.Write(34, DecalSprite);
			if (!string.IsNullOrEmpty(DecalTint)) _output.Write(35, DecalTint);
			if (!string.IsNullOrEmpty(ClonedFromEventId)) _output.Write(36, ClonedFromEventId);
			// Like key 10, always written, even when the array is empty.
			_output.Write(37, ClonedByEventIds);
		}
	}
}
