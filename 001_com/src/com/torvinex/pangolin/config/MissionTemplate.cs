/*
 * Describes one mission: a translated name and description, a tracked stat with an amount and a
 * scope, rewards, weighting, level bounds, a star count, tags, a category, event overrides and an
 * optional chest reward. ReadKey and Write move each field under a fixed key. Keys 5, 6, 15, 17
 * and 19 are not used and are skipped on read. Name, Desc and ChestReward resolve their stored ids
 * through LangConfig or GameConfig when _IsPropertyDirty returns true, and their setters update
 * the id and the cache together.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;
	using com.torvinex.sharedlang;

	public class MissionTemplate : RakshaItem
	{
		public string id = String.Empty;
		[DefaultValue("")]
		public string Name_id = String.Empty;
		Translation _Name;

		[DefaultValue("")]
		public string Desc_id = String.Empty;
		Translation _Desc;

		[DefaultValue(StatType.None)]
		public StatType Stat = StatType.None;
		public Resource[] Rewards = new Resource[0];
		[DefaultValue(0)]
		public int Weighting;
		[DefaultValue(0)]
		public int MinLevel;
		/// <summary>
		/// Starts at 1 because Write leaves out the value 1; a reader that started at 0 would turn
		/// a record written with one star into zero stars.
		/// </summary>
		[DefaultValue(1)]
		public int NumStars = 1;
		public MissionTagType[] Tags = new MissionTagType[0];
		[DefaultValue(0)]
		public int MaxLevel;
		[DefaultValue("")]
		public string Icon = String.Empty;
		[DefaultValue(StatScopeType.Global)]
		public StatScopeType Scope;
		[DefaultValue(false)]
		public bool CompleteOnce;
		[DefaultValue(0L)]
		public long Amount;
		[DefaultValue(false)]
		public bool RewardsScaleWithLevel;
		[DefaultValue(MissionCategoryType.Legacy)]
		public MissionCategoryType MissionCategory;
		[DefaultValue(null)]
		public EventOverridesTemplate EventOverrides;
		[DefaultValue("")]
		public string ChestReward_id = String.Empty;
		ChestTemplate _ChestReward;

		public MissionTemplate()
		{
		}

		public MissionTemplate(RakshaRoot root) : base(root)
		{
		}

		[JsonIgnore]
		public Translation Name
		{
			get
			{
				// Fetched again from LangConfig only when _IsPropertyDirty(_Name, Name_id) is
				// true.
				if (this._IsPropertyDirty(_Name, Name_id))
				{
					_Name = GetDb<LangConfig>().GetTranslationById(Name_id);
				}
				return _Name;
			}

			set
			{
				Name_id = (value == null ? string.Empty : value.id);
				_Name = value;
			}
		}

		[JsonIgnore]
		public Translation Desc
		{
			get
			{
				if (this._IsPropertyDirty(_Desc, Desc_id))
				{
					_Desc = GetDb<LangConfig>().GetTranslationById(Desc_id);
				}
				return _Desc;
			}

			set
			{
				// Null gives an empty Desc_id, which Write drops.
				Desc_id = (value == null ? string.Empty : value.id);
				_Desc = value;
			}
		}

		[JsonIgnore]
		public ChestTemplate ChestReward
		{
			get
			{
				if (this._IsPropertyDirty(_ChestReward, ChestReward_id))
				{
					// Chest lookups go to GameConfig, not to LangConfig as the Name and Desc
					// lookups do.
					_ChestReward = GetDb<GameConfig>().GetChestDatabaseById(ChestReward_id);
				}
				return _ChestReward;
			}

			set
			{
				ChestReward_id = (value == null ? string.Empty : value.id);
				_ChestReward = value;
			}
		}

		/// <summary>
		/// Each case returns at once; the default case skips any key not listed, such as 5, 6, 15,
		/// 17 or 19.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					id = _input.ReadString();
					return;
				}

				case 2:
				{
					Name_id = _input.ReadString();
					return;
				}

				case 3:
				{
					Desc_id = _input.ReadString();
					return;
				}

				case 4:
				{
					Stat = (StatType) _input.ReadUint();
					return;
				}

				case 7:
				{
					Rewards = (Resource[]) _input.ReadObjects(typeof(Resource));
					return;
				}

				case 8:
				{
					Weighting = _input.ReadInt();
					return;
				}

				case 9:
				{
					MinLevel = _input.ReadInt();
					return;
				}

				case 10:
				{
					NumStars = _input.ReadInt();
					return;
				}

				case 11:
				{
					// Tags arrive as uints and are cast one by one; the loop runs from the end but
					// matches indexes, so order is kept: [3, 1] gives Tags[0] = 3 and Tags[1] = 1
					// as MissionTagType.
					uint[] _tags = _input.ReadUints();
					Tags = new MissionTagType[_tags.Length];
					for (var idx = Tags.Length - 1; idx >= 0; --idx)
					{
						Tags[idx] = (MissionTagType) _tags[idx];
					}
					return;
				}

				case 12:
				{
					MaxLevel = _input.ReadInt();
					return;
				}

				case 13:
				{
					Icon = _input.ReadString();
					return;
				}

				case 14:
				{
					Scope = (StatScopeType) _input.ReadUint();
					return;
				}

				case 16:
				{
					CompleteOnce = _input.ReadBool();
					return;
				}

				case 18:
				{
					// Plain ReadLong, to match the plain Write for key 18.
					Amount = _input.ReadLong();
					return;
				}

				case 20:
				{
					RewardsScaleWithLevel = _input.ReadBool();
					return;
				}

				case 21:
				{
					MissionCategory = (MissionCategoryType) _input.ReadUint();
					return;
				}

				case 22:
				{
					// A nested object; it stays null when key 22 is absent.
					EventOverrides = (EventOverridesTemplate) _input.ReadObject(typeof(EventOverridesTemplate));
					return;
				}

				case 23:
				{
					ChestReward_id = _input.ReadString();
					return;
				}

				default:
				{
					_input.Skip();
					return;
				}
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, id);
			if (!String.IsNullOrEmpty(Name_id))
			{
				_output.Write(2, Name_id);
			}
			if (!String.IsNullOrEmpty(Desc_id))
			{
				_output.Write(3, Desc_id);
			}
			if (Stat != StatType.None)
			{
				_output.Write(4, (uint) Stat);
			}
			if (Rewards != null)
			{
				_output.Write(7, Rewards);
			}
			if (Weighting != 0)
			{
				_output.Write(8, Weighting);
			}
			if (MinLevel != 0)
			{
				_output.Write(9, MinLevel);
			}
			// 1 is the default here, so only other values, including 0, are written.
			if (NumStars != 1)
			{
				_output.Write(10, NumStars);
			}
			// Each tag goes out as its own key-11 value; an empty or null array writes nothing,
			// and a reader then keeps Tags as the empty initializer.
			if (Tags != null && Tags.Length > 0)
			{
				for (var _idx = 0; _idx < Tags.Length; _idx++)
				{
					_output.Write(11, (uint) Tags[_idx]);
				}
			}
			if (MaxLevel != 0)
			{
				_output.Write(12, MaxLevel);
			}
			if (!String.IsNullOrEmpty(Icon))
			{
				_output.Write(13, Icon);
			}
			// Scope and MissionCategory are written only when they differ from their DefaultValue
			// members, Global and Legacy.
			if (Scope != StatScopeType.Global)
			{
				_output.Write(14, (uint) Scope);
			}
			if (CompleteOnce)
			{
				_output.Write(16, CompleteOnce);
			}
			if (Amount != 0L)
			{
				_output.Write(18, Amount);
			}
			if (RewardsScaleWithLevel)
			{
				_output.Write(20, RewardsScaleWithLevel);
			}
			if (MissionCategory != MissionCategoryType.Legacy)
			{
				_output.Write(21, (uint) MissionCategory);
			}
			if (EventOverrides != null)
			{
				_output.Write(22, EventOverrides, true);
			}
			if (!String.IsNullOrEmpty(ChestReward_id))
			{
				_output.Write(23, ChestReward_id);
			}
		}
	}
}
