/*
 * Holds one league room's settings (tier, entries, boss score, boss name, art and vehicle,
 * rewards, rival level, zones and UI sprites). ReadKey fills one field per numbered key from a
 * ProtoInput, and Write sends the same fields under the same numbers to a ProtoOutput, so the key
 * numbers and the read and write forms must stay paired between the two. BossVehicle and Zones
 * turn stored id strings into objects looked up in GameConfig and keep them in private caches.
 * Their setters update the id and the cache together.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class LeagueRoomTemplate : RakshaItem
	{
		public string id = String.Empty;
		[DefaultValue("")]
		public string Name = String.Empty;
		[DefaultValue(0)]
		public int Tier;
		public LeagueRoomEntryTemplate[] Entries = new LeagueRoomEntryTemplate[0];
		[DefaultValue(0L)]
		public long BossScoreToBeat;
		[DefaultValue("")]
		public string BossName = String.Empty;
		[DefaultValue("")]
		public string BossPortrait = String.Empty;
		[DefaultValue("")]
		public string BossVehicle_id = String.Empty;
		/// <summary>
		/// Cache behind BossVehicle; only BossVehicle_id is read and written, and this object is
		/// looked up from it.
		/// </summary>
		VehicleTemplate _BossVehicle;

		[DefaultValue("")]
		public string Description = String.Empty;
		[DefaultValue("")]
		public string Subtitle = String.Empty;
		[DefaultValue("")]
		public string BackgroundSprite = String.Empty;
		[DefaultValue("")]
		public string Complete = String.Empty;
		public Resource[] Rewards = new Resource[0];
		[DefaultValue(0)]
		public int RivalLevel;
		public string[] Zones_id = new string[0];
		/// <summary>
		/// Cache behind Zones; it stays null until the getter first runs or the setter assigns it.
		/// </summary>
		ZoneTemplate[] _Zones;

		[DefaultValue(0)]
		public int CityPath;
		[DefaultValue("")]
		public string GangIcon = String.Empty;
		[DefaultValue("")]
		public string WheelIcon = String.Empty;
		[DefaultValue("")]
		public string LeaderboardSprite = String.Empty;
		[DefaultValue("")]
		public string BossMiniPortrait = String.Empty;
		[DefaultValue("")]
		public string BossPortrait_Half = String.Empty;

		public LeagueRoomTemplate()
		{
		}

		public LeagueRoomTemplate(RakshaRoot root) : base(root)
		{
		}

		[JsonIgnore]
		public VehicleTemplate BossVehicle
		{
			get
			{
				// The lookup runs again only when _IsPropertyDirty(_BossVehicle, BossVehicle_id)
				// is true; otherwise the cached object is returned as is.
				if (this._IsPropertyDirty(_BossVehicle, BossVehicle_id))
				{
					_BossVehicle = GetDb<GameConfig>().GetLeagueBossVehicleDatabaseById(BossVehicle_id);
				}
				return _BossVehicle;
			}

			set
			{
				// A null vehicle is stored as an empty id, which Write then leaves out of the
				// output.
				BossVehicle_id = (value == null ? string.Empty : value.id);
				_BossVehicle = value;
			}
		}

		[JsonIgnore]
		public ZoneTemplate[] Zones
		{
			get
			{
				// Only a null cache triggers the lookup, so once it is filled, later changes to
				// Zones_id (including a fresh read of key 15) do not show here; assign through the
				// setter to keep both in step.
				if (_Zones == null)
				{
					_Zones = GetDb<GameConfig>().GetZoneDatabaseList(Zones_id);
				}
				return _Zones;
			}

			set
			{
				// The ids are taken from each zone's id through _GetListIds, so Zones_id and the
				// cached array change together.
				Zones_id = _GetListIds<ZoneTemplate>(value, o => o.id);
				_Zones = value;
			}
		}

		/// <summary>
		/// Called once per key found in the stream; any key not listed falls to Skip, so unknown
		/// data is passed over instead of stopping the read.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					id = _input.ReadString();
					break;
				}

				case 2:
				{
					// Tier, BossScoreToBeat and RivalLevel use the Z read, which matches WriteZ in
					// Write; CityPath uses plain ReadInt to match its plain Write.
					Tier = _input.ReadIntZ();
					break;
				}

				case 3:
				{
					Name = _input.ReadString();
					break;
				}

				case 4:
				{
					// The whole Entries array is replaced, not appended to.
					Entries = (LeagueRoomEntryTemplate[]) _input.ReadObjects(typeof(LeagueRoomEntryTemplate));
					break;
				}

				case 5:
				{
					BossScoreToBeat = _input.ReadLongZ();
					break;
				}

				case 6:
				{
					BossName = _input.ReadString();
					break;
				}

				case 7:
				{
					BossPortrait = _input.ReadString();
					break;
				}

				case 8:
				{
					BossVehicle_id = _input.ReadString();
					break;
				}

				case 9:
				{
					Description = _input.ReadString();
					break;
				}

				case 10:
				{
					Subtitle = _input.ReadString();
					break;
				}

				case 11:
				{
					BackgroundSprite = _input.ReadString();
					break;
				}

				case 12:
				{
					Complete = _input.ReadString();
					break;
				}

				case 13:
				{
					Rewards = (Resource[]) _input.ReadObjects(typeof(Resource));
					break;
				}

				case 14:
				{
					RivalLevel = _input.ReadIntZ();
					break;
				}

				case 15:
				{
					Zones_id = _input.ReadStrings();
					break;
				}

				case 16:
				{
					CityPath = _input.ReadInt();
					break;
				}

				case 17:
				{
					GangIcon = _input.ReadString();
					break;
				}

				case 18:
				{
					WheelIcon = _input.ReadString();
					break;
				}

				case 19:
				{
					LeaderboardSprite = _input.ReadString();
					break;
				}

				case 20:
				{
					BossMiniPortrait = _input.ReadString();
					break;
				}

				case 21:
				{
					BossPortrait_Half = _input.ReadString();
					break;
				}

				default:
				{
					_input.Skip();
					break;
				}
			}
		}

		/// <summary>
		/// Fields still at their default (zero, an empty string or a null array) are left out, so a
		/// reader that starts from the field initializers rebuilds the same values; id and Zones_id
		/// are written unconditionally.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, id);
			if (Tier != 0)
			{
				_output.WriteZ(2, Tier);
			}
			if (!String.IsNullOrEmpty(Name))
			{
				_output.Write(3, Name);
			}
			// Only null is checked, so an empty Entries array is still passed to Write.
			if (Entries != null)
			{
				_output.Write(4, Entries);
			}
			if (BossScoreToBeat != 0L)
			{
				_output.WriteZ(5, BossScoreToBeat);
			}
			if (!String.IsNullOrEmpty(BossName))
			{
				_output.Write(6, BossName);
			}
			if (!String.IsNullOrEmpty(BossPortrait))
			{
				_output.Write(7, BossPortrait);
			}
			if (!String.IsNullOrEmpty(BossVehicle_id))
			{
				_output.Write(8, BossVehicle_id);
			}
			if (!String.IsNullOrEmpty(Description))
			{
				_output.Write(9, Description);
			}
			if (!String.IsNullOrEmpty(Subtitle))
			{
				_output.Write(10, Subtitle);
			}
			if (!String.IsNullOrEmpty(BackgroundSprite))
			{
				_output.Write(11, BackgroundSprite);
			}
			if (!String.IsNullOrEmpty(Complete))
			{
				_output.Write(12, Complete);
			}
			if (Rewards != null)
			{
				_output.Write(13, Rewards);
			}
			if (RivalLevel != 0)
			{
				_output.WriteZ(14, RivalLevel);
			}
			// Written even when empty and with no null check, unlike the other arrays.
			_output.Write(15, Zones_id);
			if (CityPath != 0)
			{
				// Plain Write here, not WriteZ, because ReadKey reads key 16 with ReadInt.
				_output.Write(16, CityPath);
			}
			if (!String.IsNullOrEmpty(GangIcon))
			{
				_output.Write(17, GangIcon);
			}
			if (!String.IsNullOrEmpty(WheelIcon))
			{
				_output.Write(18, WheelIcon);
			}
			if (!String.IsNullOrEmpty(LeaderboardSprite))
			{
				_output.Write(19, LeaderboardSprite);
			}
			if (!String.IsNullOrEmpty(BossMiniPortrait))
			{
				_output.Write(20, BossMiniPortrait);
			}
			if (!String.IsNullOrEmpty(BossPortrait_Half))
			{
				_output.Write(21, BossPortrait_Half);
			}
		}
	}
}
