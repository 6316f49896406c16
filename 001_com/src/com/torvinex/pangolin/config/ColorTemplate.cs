/*
 * Holds a colour option: a name, an optional unlock cost, a brightness, and livery, specular and
 * three colour strings. These are read and written under keys 2, 3 and 7 to 12, and keys 1 and 4
 * to 6 go to Skip.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class ColorTemplate : RakshaItem
	{
		public ColorTemplate() : base() {}

		public ColorTemplate(RakshaRoot root) : base(root) {}

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue(null)]
		public Resource UnlockCost;

		[DefaultValue(1.0f)]
		public float Brightness = 1.0f;

		[DefaultValue("")]
		public string Livery = string.Empty;

		[DefaultValue("")]
		public string Specular = string.Empty;

		[DefaultValue("")]
		public string ColorA = string.Empty;

		[DefaultValue("")]
		public string ColorB = string.Empty;

		[DefaultValue("")]
		public string ColorC = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 2: name = _input.ReadString(); break;
			case 3: UnlockCost = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 7: Brightness = _input.ReadFloat(); break;
			case 8: Livery = _input.ReadString(); break;
			case 9: Specular = _input.ReadString(); break;
			case 10: ColorA = _input.ReadString(); break;
			case 11: ColorB = _input.ReadString(); break;
			case 12: ColorC = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Each field is written only when it differs from its initializer: strings when
			// non-empty, UnlockCost when non-null, and Brightness when not exactly 1.0. For
			// example, 0.8 goes under key 7, while 1.0 is omitted and read back from the
			// initializer.
			if (!string.IsNullOrEmpty(name)) _output.Write(2, name);
			if (UnlockCost != null) _output.Write(3, UnlockCost);
			if (Brightness != 1.0f) _output.Write(7, Brightness);
			if (!string.IsNullOrEmpty(Livery)) _output.Write(8, Livery);
			if (!string.IsNullOrEmpty(Specular)) _output.Write(9, Specular);
			if (!string.IsNullOrEmpty(ColorA)) _output.Write(10, ColorA);
			if (!string.IsNullOrEmpty(ColorB)) _output.Write(11, ColorB);
			if (!string.IsNullOrEmpty(ColorC)) _output.Write(12, ColorC);
		}
	}
}
