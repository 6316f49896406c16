/*
 * Describes a chest: its id, type, own rewards, sprite, prefab and UI strings, and two
 * translations referenced by id. ChestName and ChestValueTranslation resolve their ids through the
 * LangConfig database on demand. GetRewards joins the chest's own Rewards with the GameConfig
 * ChestTemplateItems whose chest_id equals this id, and caches the result. Read and SetRoot clear
 * that cache, and only ids, never the resolved objects, are serialized.
 */
using System.Linq;
using com.torvinex.sharedlang;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Editor helper class for editing chesttemplates
	/// </summary>
	public class ChestTemplate : RakshaItem
	{
		public ChestTemplate() : base() {}

		public ChestTemplate(RakshaRoot root) : base(root) {}

		public string id = string.Empty;

		[DefaultValue("")]
		public string ChestName_id = string.Empty;

		private Translation _ChestName;

		[JsonIgnore]
		public Translation ChestName {
			get {
				// Looks the translation up again only when _IsPropertyDirty returns true for the
				// cached object and ChestName_id.
				if(_IsPropertyDirty(_ChestName, ChestName_id))
					_ChestName = GetDb<LangConfig>().GetTranslationById(ChestName_id);
				return _ChestName;
			}
			// Setting null stores an empty id, so Write omits key 4.
			set { ChestName_id = value == null ? string.Empty : value.id; _ChestName = value; }
		}

		[DefaultValue(ChestType.All)]
		public ChestType chestType = ChestType.All;
		
		public Reward[] Rewards = new Reward[0];

		// <summary>
		//  Return all rewards for that chest, including any template rewards
		// </summary>
		public Reward[] GetRewards()
		{
			// The cache is rebuilt when cleared or when Rewards or ChestTemplateItems has changed
			// length. Read and SetRoot clear it, because a new read or a new root can change either source.
			var templateItems = GetDb<GameConfig>().ChestTemplateItems;
			// A change that keeps both lengths, such as editing a template item's chest_id in
			// place, reuses the cached array until Read or SetRoot sets _allRewards to null.
			if(_allRewards == null || allRewardsRewardsLength != Rewards.Length || allRewardsChestTemplateItemsLength != templateItems.Length)
			{
				// Own rewards come first, then matching template items in database order. For
				// example, 2 Rewards and 3 template items, of which 1 has this id, give an array
				// of 3.
				_allRewards = Rewards.Concat(templateItems.Where(item => (item.chest_id == this.id))).ToArray();
				allRewardsRewardsLength = Rewards.Length;
				allRewardsChestTemplateItemsLength = templateItems.Length;
			}
			return _allRewards;
		}

		[DefaultValue("")]
		public string ChestOpenSprite = string.Empty;
		
	    [DefaultValue("")]
		public string ChestClosedSprite = string.Empty;
		
	    [DefaultValue(true)]
		public bool ShowUnlockSequence = true;

		private Reward[] _allRewards;
		/// <summary>
		/// -1 can never equal an array length, so the first comparison always fails.
		/// </summary>
		private int allRewardsRewardsLength = -1;
		private int allRewardsChestTemplateItemsLength = -1;

	    [DefaultValue("")]
		public string ChestValueSprite = string.Empty;

		[DefaultValue("")]
		public string ChestValueTranslation_id = string.Empty;

		private Translation _ChestValueTranslation;

		[JsonIgnore]
		public Translation ChestValueTranslation 
		{
			get 
			{
				if(_IsPropertyDirty(_ChestValueTranslation, ChestValueTranslation_id))
					_ChestValueTranslation = GetDb<LangConfig>().GetTranslationById(ChestValueTranslation_id);
				return _ChestValueTranslation;
			}
			set { ChestValueTranslation_id = value == null ? string.Empty : value.id; _ChestValueTranslation = value; }
		}
		
		[DefaultValue(0)]
		public int ChestValueAmount = 0;
		
		[DefaultValue("")]
		public string UIEnableGroup = string.Empty;
		
		[DefaultValue("")]
		public string prefab = string.Empty;

		[DefaultValue("")]
		public string Icon = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 4: ChestName_id = _input.ReadString(); break;
			case 2:	chestType = (ChestType)_input.ReadUint(); break;
			// Passes Reward.ReadAndCreate to ReadObjects as the way to create each element,
			// instead of relying on the element type alone.
			case 3: Rewards = (Reward[])_input.ReadObjects(typeof(Reward), Reward.ReadAndCreate); break;		
			case 5: ChestOpenSprite = _input.ReadString(); break;
			case 6: ChestClosedSprite = _input.ReadString(); break;
			case 7: ShowUnlockSequence = _input.ReadBool(); break;
			case 8: ChestValueSprite = _input.ReadString(); break;
			case 9: ChestValueAmount = _input.ReadInt(); break;
			case 10: UIEnableGroup = _input.ReadString(); break;
			case 11: prefab = _input.ReadString(); break;
			case 12: ChestValueTranslation_id = _input.ReadString(); break;
			case 13: Icon = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, id);
			if (chestType != 0) _output.Write(2, (uint)chestType);
			if (Rewards != null) _output.Write(3, Rewards);
			if (!string.IsNullOrEmpty(ChestName_id)) _output.Write(4, ChestName_id);
			if (!string.IsNullOrEmpty(ChestOpenSprite)) _output.Write(5, ChestOpenSprite);
			if (!string.IsNullOrEmpty(ChestClosedSprite)) _output.Write(6, ChestClosedSprite);
			// ShowUnlockSequence defaults to true, so it is written only when false.
			if (!ShowUnlockSequence) _output.Write(7, ShowUnlockSequence);
			if (!string.IsNullOrEmpty(ChestValueSprite)) _output.Write(8, ChestValueSprite);
			if (ChestValueAmount != 0) _output.Write(9, ChestValueAmount);
			if (!string.IsNullOrEmpty(UIEnableGroup)) _output.Write(10, UIEnableGroup);
			if (!string.IsNullOrEmpty(prefab)) _output.Write(11, prefab);
			if (!string.IsNullOrEmpty(ChestValueTranslation_id)) _output.Write(12, ChestValueTranslation_id);
			if (!string.IsNullOrEmpty(Icon)) _output.Write(13, Icon);
		}
		
		public override void Read(ProtoInput input)
		{
			// The cache is cleared before base.Read because the read may replace Rewards or id,
			// and a same-length replacement would not otherwise invalidate it.
			_allRewards = null;
			base.Read(input);
		}
		
		public override RakshaItem SetRoot(RakshaRoot root)
		{
			// Does nothing when the root is unchanged, so the cache survives; in both cases it
			// returns this.
			if(root != _root)
			{
				_allRewards = null;
				base.SetRoot(root);
			}
			return this;
		}
	}
}
