/*
 * Holds armor levels, buff levels and two upgrade types, which ReadKey and Write move through a
 * numbered-key stream. buffLevels resolves the stored buff ids into BuffTemplate objects from
 * GameConfig on first use and caches them.
 */
namespace com.torvinex.pangolin.config
{
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class LevelSystem : RakshaItem
	{
		public int[] armorLevels = new int[0];
		public string[] buffLevels_id = new string[0];
		BuffTemplate[] _buffLevels;

		[DefaultValue(UpgradeType.Buff)]
		public UpgradeType buffUpgrade = UpgradeType.Buff;
		[DefaultValue(UpgradeType.Armor)]
		public UpgradeType armorUpgrade = UpgradeType.Armor;

		public LevelSystem()
		{
		}

		public LevelSystem(RakshaRoot root) : base(root)
		{
		}

		[JsonIgnore]
		public BuffTemplate[] buffLevels
		{
			get
			{
				// The cache is filled only while it is null, so a later change to buffLevels_id
				// alone is not picked up; assign through the setter.
				if (_buffLevels == null)
				{
					_buffLevels = GetDb<GameConfig>().GetBuffDatabaseList(buffLevels_id);
				}
				return _buffLevels;
			}

			set
			{
				buffLevels_id = _GetListIds<BuffTemplate>(value, o => o.id);
				_buffLevels = value;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					armorLevels = _input.ReadInts();
					break;
				}

				case 2:
				{
					buffLevels_id = _input.ReadStrings();
					break;
				}

				case 3:
				{
					// Enums are carried as uint, and Write casts them back the same way.
					buffUpgrade = (UpgradeType) _input.ReadUint();
					break;
				}

				case 4:
				{
					armorUpgrade = (UpgradeType) _input.ReadUint();
					break;
				}

				default:
				{
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Both arrays are written even when empty; the upgrade types are written only when
			// they differ from their initializers, Buff and Armor.
			_output.Write(1, armorLevels);
			_output.Write(2, buffLevels_id);
			if (buffUpgrade != UpgradeType.Buff)
			{
				_output.Write(3, (uint) buffUpgrade);
			}
			if (armorUpgrade != UpgradeType.Armor)
			{
				_output.Write(4, (uint) armorUpgrade);
			}
		}
	}
}
