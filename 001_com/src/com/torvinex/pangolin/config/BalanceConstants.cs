/*
 * Holds a set of balance numbers (continue costs, an XP table, difficulty and rival increases,
 * spawn intervals and a shield rate) read and written under numbered keys. ReadKey recognises keys
 * 1, 5, 6 and 13 to 22, and any other number, including 2 to 4 and 7 to 12, goes to Skip. Write
 * emits arrays when they are non-null and scalars only when non-zero, matching the zero
 * initializers so omitted keys read back as zero.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class BalanceConstants : RakshaItem
	{
		public BalanceConstants() : base() {}

		public BalanceConstants(RakshaRoot root) : base(root) {}

		public string id = string.Empty;
		
		public Resource[] ContinueCosts = new Resource[0];

		[DefaultValue(0)]
		public int PlayerVehicleHeightWhenHeld;

		public XPBalanceTableItem[] XPBalanceTable = new XPBalanceTableItem[0];

		[DefaultValue(0f)]
		public float MissionDifficultyIncrease;

		[DefaultValue(0f)]
		public float RivalXPBonusIncrease;

		[DefaultValue(0L)]
		public long RivalSpawnInterval = 0;

		[DefaultValue(0L)]
		public long RivalSpawnMinDistance = 0;
		
		[DefaultValue(0L)]
		public long BossMinSpawnInterval = 0;

		[DefaultValue(0L)]
		public long BossMaxSpawnInterval = 0;

		[DefaultValue(0L)]
		public long TransformationMinSpawnInterval = 0;

		[DefaultValue(0L)]
		public long TransformationMaxSpawnInterval = 0;

		[DefaultValue(0f)]
		public float ShieldDepleteRate = 0f;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 5: PlayerVehicleHeightWhenHeld = _input.ReadInt(); break;
			case 6: ContinueCosts = (Resource[])_input.ReadObjects(typeof(Resource)); break;
			case 13: XPBalanceTable = (XPBalanceTableItem[])_input.ReadObjects(typeof(XPBalanceTableItem)); break;
			case 14: MissionDifficultyIncrease = _input.ReadFloat(); break;
			case 15: RivalXPBonusIncrease = _input.ReadFloat(); break;
			case 16: RivalSpawnInterval = _input.ReadLong(); break;
			case 17: RivalSpawnMinDistance = _input.ReadLong(); break;
			case 18: BossMinSpawnInterval = _input.ReadLong(); break;
			case 19: BossMaxSpawnInterval = _input.ReadLong(); break;
			case 20: TransformationMinSpawnInterval = _input.ReadLong(); break;
			case 21: TransformationMaxSpawnInterval = _input.ReadLong(); break;
			case 22: ShieldDepleteRate = _input.ReadFloat(); break;

			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// id is the only field written unconditionally, even when it is empty.
			_output.Write(1, id);
			if (PlayerVehicleHeightWhenHeld != 0) _output.Write(5, PlayerVehicleHeightWhenHeld);
			// Only null is excluded, so an empty array is still written under key 6, and the same
			// holds for XPBalanceTable under key 13.
			if (ContinueCosts != null) _output.Write(6, ContinueCosts);
			if (XPBalanceTable != null) _output.Write(13, XPBalanceTable);
			// Float fields are compared to exact zero, so a tiny non-zero value such as 0.0001 is
			// still written.
			if (MissionDifficultyIncrease != 0) _output.Write(14, MissionDifficultyIncrease);
			if (RivalXPBonusIncrease != 0) _output.Write(15, RivalXPBonusIncrease);
			if (RivalSpawnInterval != 0) _output.Write(16, RivalSpawnInterval);
			if (RivalSpawnMinDistance != 0) _output.Write(17, RivalSpawnMinDistance);
			if (BossMinSpawnInterval != 0) _output.Write(18, BossMinSpawnInterval);
			if (BossMaxSpawnInterval != 0) _output.Write(19, BossMaxSpawnInterval);
			if (TransformationMinSpawnInterval != 0) _output.Write(20, TransformationMinSpawnInterval);
			if (TransformationMaxSpawnInterval != 0) _output.Write(21, TransformationMaxSpawnInterval);
			if (ShieldDepleteRate != 0f) _output.Write(22, ShieldDepleteRate);
		}
	}
}
