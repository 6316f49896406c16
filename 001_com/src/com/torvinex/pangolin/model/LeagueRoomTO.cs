using ponshared.proto;
using raksha;
namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// A room id plus its entries.
	/// </summary>
	public class LeagueRoomTO : ProtoItem
	{
		/// <summary>
		/// The unique room identifier.
		/// This effectively identifies players when the winners are calculated.  A user will
		/// participate in a room that reflects their skill, and when that round is over, depending
		/// on the player's score, they will get given the winner, premium or consolation trophy,
		/// or the participant ribbon if no medal can be achieved.
		/// </summary>
		public string id = string.Empty;
		/// <summary>
		/// A list of player that should be sorted by score, descending.
		/// </summary>
		public LeagueRoomEntryTO[] Entries = new LeagueRoomEntryTO[0];
		public LeagueRoomTO(): base()
		{
		}
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				id = _input.ReadString();
				break;
			case 2:
				Entries = (LeagueRoomEntryTO[])_input.ReadObjects(typeof(LeagueRoomEntryTO));
				break;
			default:
				 _input.Skip();
				break;
			}
		}
		/// <summary>
		/// id is written even when empty. Entries is left out only when null. Nothing here sorts
		/// Entries, so the descending order must already hold.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, this.id);
			if (this.Entries != null)
			{
				_output.Write(2, (ProtoItem[]) this.Entries);
			}
		}
	}
}
