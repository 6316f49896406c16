/*
 * Carries one active buff: its id, a start value, a duration and a remaining race count, stored
 * under keys 1 to 4. The three longs use the Z-suffixed read and write methods on both sides, and
 * Write emits all four keys even when they are empty or zero.
 */
using raksha;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.model
{
	public class ActiveBuffTO : ProtoItem
	{
		public string PlayerBuffId = string.Empty;

		public long StartTsMs;

		public long DurationTicks;

		public long RemainingRacesCount;

		public ActiveBuffTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1: PlayerBuffId = _input.ReadString (); break;
			case 2: StartTsMs = _input.ReadLongZ (); break;
			case 3: DurationTicks = _input.ReadLongZ (); break;
			case 4: RemainingRacesCount = _input.ReadLongZ (); break;

			default: _input.Skip (); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write (1, this.PlayerBuffId);
			_output.WriteZ (2, this.StartTsMs);
			_output.WriteZ (3, this.DurationTicks);
			_output.WriteZ (4, this.RemainingRacesCount);
		}
	}
}
