using ponshared.proto;
using raksha;
using System.ComponentModel;
namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// One leaderboard row: player id, score and optional display info.
	/// </summary>
	public class LeagueRoomEntryTO : ProtoItem
	{
		/// <summary>
		/// Every player has a unique id... and now they've got even more!
		/// 
		/// All players have a client side generated id that will identify a line throughout
		/// their multiplayer experience.  At the end of the game we always upload high scores
		/// and room entries so that they can be saved or referred to later.
		/// 
		/// That's hard to do if it uses a new unique id per-game, but because players don't have
		/// facebook ids yet, they can't identify themselves other than a huge lump of unique
		/// client provided data to the server.
		/// 
		/// Each user get's one of these unique ids, and it will be tracked in the database server-side
		/// like a facebook id.
		/// 
		/// Eventually each player will have a unique [facebook] id and so this id will become redundant.
		/// </summary>
		public string Clide = string.Empty;
		public long Score;
		[DefaultValue(null)]
		public LeagueRoomPlayerInfoTO PlayerInfo;
		public LeagueRoomEntryTO(): base()
		{
		}
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				Clide = _input.ReadString();
				break;
			case 2:
				Score = _input.ReadLong();
				break;
			case 3:
				PlayerInfo = (LeagueRoomPlayerInfoTO)_input.ReadObject(typeof(LeagueRoomPlayerInfoTO));
				break;
			default:
				 _input.Skip();
				break;
			}
		}
		/// <summary>
		/// Clide and Score are always written, even when empty or zero. Only PlayerInfo is left
		/// out, and only when null.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, this.Clide);
			_output.Write(2, this.Score);
			if (this.PlayerInfo != null)
			{
				_output.Write(3, (ProtoItem) this.PlayerInfo, true);
			}
		}
	}
}
