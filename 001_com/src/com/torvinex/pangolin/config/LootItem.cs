/*
 * Describes one weighted loot entry: a weight, a percent weight, a pickup and an optional spawn
 * restriction. The pickup is stored as pickup_id and looked up in GameConfig through a cached
 * property. ReadKey and Write use keys 2 to 5 only, so a key 1 in the stream is skipped.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;
	using raksha.Extension;

	public class LootItem : RakshaItem
	{
		[DefaultValue(0)]
		public int weighting;
		[DefaultValue("")]
		public string pickup_id = String.Empty;
		PickupTemplate _pickup;

		[DefaultValue(null)]
		public SpawnRestriction spawnRestriction;
		[DefaultValue(0f)]
		public float weightingPercent;

		public LootItem()
		{
		}

		public LootItem(RakshaRoot root) : base(root)
		{
		}

		[JsonIgnore]
		public PickupTemplate pickup
		{
			get
			{
				// Fetched again only when _IsPropertyDirty(_pickup, pickup_id) is true.
				if (this._IsPropertyDirty(_pickup, pickup_id))
				{
					_pickup = GetDb<GameConfig>().GetPickupDatabaseById(pickup_id);
				}
				return _pickup;
			}

			set
			{
				// Null stores an empty id, which Write then omits.
				pickup_id = (value == null ? string.Empty : value.id);
				_pickup = value;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 2:
				{
					weighting = _input.ReadInt();
					break;
				}

				case 3:
				{
					pickup_id = _input.ReadString();
					break;
				}

				case 4:
				{
					// A nested object; it stays null when key 4 is absent, and Write leaves it out
					// while it is null.
					spawnRestriction = (SpawnRestriction) _input.ReadObject(typeof(SpawnRestriction));
					break;
				}

				case 5:
				{
					weightingPercent = _input.ReadFloat();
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
			if (weighting != 0)
			{
				_output.Write(2, weighting);
			}
			if (!String.IsNullOrEmpty(pickup_id))
			{
				_output.Write(3, pickup_id);
			}
			if (spawnRestriction != null)
			{
				_output.Write(4, spawnRestriction, true);
			}
			// This is an exact comparison with 0f, so any non-zero value, however small, is
			// written.
			if (weightingPercent != 0f)
			{
				_output.Write(5, weightingPercent);
			}
		}
	}
}
