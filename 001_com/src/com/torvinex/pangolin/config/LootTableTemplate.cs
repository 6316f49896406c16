/*
 * Names a loot table by id and holds a quantity and its LootItem entries, which ReadKey and Write
 * move on keys 1 to 3.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class LootTableTemplate : RakshaItem
	{
		public string id = String.Empty;
		[DefaultValue(0)]
		public int quantity;
		public LootItem[] lootItems = new LootItem[0];

		public LootTableTemplate()
		{
		}

		public LootTableTemplate(RakshaRoot root) : base(root)
		{
		}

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
					quantity = _input.ReadInt();
					break;
				}

				case 3:
				{
					// Each LootItem in the array reads its own keys 2 to 5.
					lootItems = (LootItem[]) _input.ReadObjects(typeof(LootItem));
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
			// id is written even when empty; quantity only when non-zero; lootItems whenever it is
			// not null, even when empty.
			_output.Write(1, id);
			if (quantity != 0)
			{
				_output.Write(2, quantity);
			}
			if (lootItems != null)
			{
				_output.Write(3, lootItems);
			}
		}
	}
}
