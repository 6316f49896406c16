/*
 * Holds an integer range as Min and Max, read and written on keys 1 and 2.
 */
namespace com.torvinex.pangolin.config
{
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class MinMax : RakshaItem
	{
		[DefaultValue(0)]
		public int Min;
		[DefaultValue(0)]
		public int Max;

		public MinMax()
		{
		}

		public MinMax(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					Min = _input.ReadInt();
					break;
				}

				case 2:
				{
					Max = _input.ReadInt();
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
			// Zero values are not written, and a missing key reads back as zero; nothing here
			// checks that Min is not above Max.
			if (Min != 0)
			{
				_output.Write(1, Min);
			}
			if (Max != 0)
			{
				_output.Write(2, Max);
			}
		}
	}
}
