/*
 * Holds a session id and a start time under keys 1 and 2, and Write always emits both. The time
 * uses plain ReadLong and Write rather than the Z variants used by several other records here, so
 * both sides must keep that pairing.
 */
using raksha;
using raksha.Extension;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.model
{
	public class AnalyticsSessionDataTO : ProtoItem
	{
		public string id = string.Empty;

		public long startTime;

		public AnalyticsSessionDataTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1: id = _input.ReadString (); break;
			case 2: startTime = _input.ReadLong (); break;

			default: _input.Skip (); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write (1, this.id);
			_output.Write (2, this.startTime);
		}
	}
}
