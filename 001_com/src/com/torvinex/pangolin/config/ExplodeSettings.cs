/*
 * Holds an explosion's range, damage and a minimum and maximum delay, and maps them to protocol
 * keys 1 to 4, leaving defaults out on write.
 */
using System;
using raksha;
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class ExplodeSettings : RakshaItem
	{
		[DefaultValue(0f)]
		public float Range;
		[DefaultValue(0f)]
		public float Damage;
		/// <summary>
		/// The initializers 3 and 10 must match both the DefaultValue attributes and the checks in
		/// Write, since an omitted key leaves this value in place.
		/// </summary>
		[DefaultValue(3)]
		public int MinDelayDamage = 3;
		[DefaultValue(10)]
		public int MaxDelayDamage = 10;

		public ExplodeSettings() {}
		public ExplodeSettings(RakshaRoot root) : base(root) {}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				Range = _input.ReadFloat();
				break;
			case 2:
				Damage = _input.ReadFloat();
				break;
			case 3:
				// Read with ReadIntZ to match the WriteZ call in Write; both sides must use the
				// same encoding.
				MinDelayDamage = _input.ReadIntZ();
				break;
			case 4:
				MaxDelayDamage = _input.ReadIntZ();
				break;
			default:
				_input.Skip();
				break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (Range != 0) _output.Write(1, Range);
			if (Damage != 0) _output.Write(2, Damage);
			if (MinDelayDamage != 3) _output.WriteZ(3, MinDelayDamage);
			if (MaxDelayDamage != 10) _output.WriteZ(4, MaxDelayDamage);
		}
	}
}
