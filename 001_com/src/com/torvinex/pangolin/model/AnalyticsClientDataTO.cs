/*
 * Wraps a single player-local id string under key 1. Write emits it even when it is empty, and
 * ReadKey skips unknown keys.
 */
using raksha;
using raksha.Extension;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.model
{
	public class AnalyticsClientDataTO : ProtoItem
	{
		public string playerLocalId = string.Empty;

		public AnalyticsClientDataTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1: playerLocalId = _input.ReadString (); break;

			default: _input.Skip (); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write (1, this.playerLocalId);
		}
	}
}
