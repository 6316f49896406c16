/*
 * Wire form of a leaderboard player's display data: name, profile image, level and sanitised name
 * under keys 1 to 4. ReadKey sets one field per key and skips unknown keys. Write leaves out empty
 * strings and a zero level, so those fields read back as their initial values.
 */
using ponshared.proto;
using raksha;
using System.ComponentModel;
namespace com.torvinex.pangolin.model
{
	public class LeagueRoomPlayerInfoTO : ProtoItem
	{
		[DefaultValue("")]
		public string Name = string.Empty;
		[DefaultValue("")]
		public string ProfileImage = string.Empty;
		[DefaultValue(0)]
		public int Level;
		[DefaultValue("")]
		public string SanitisedName = string.Empty;
		public LeagueRoomPlayerInfoTO(): base()
		{
		}
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				Name = _input.ReadString();
				break;
			case 2:
				ProfileImage = _input.ReadString();
				break;
			case 3:
				Level = _input.ReadInt();
				break;
			case 4:
				SanitisedName = _input.ReadString();
				break;
			default:
				 _input.Skip();
				break;
			}
		}
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.Name))
			{
				_output.Write(1, this.Name);
			}
			if (!string.IsNullOrEmpty(this.ProfileImage))
			{
				_output.Write(2, this.ProfileImage);
			}
			if (this.Level != 0)
			{
				_output.Write(3, this.Level);
			}
			if (!string.IsNullOrEmpty(this.SanitisedName))
			{
				_output.Write(4, this.SanitisedName);
			}
		}
	}
}
