/*
 * Serializes a command holding a device string and an optional user profile under numbered keys.
 * ReadKey fills one field per key, and Write emits the fields back under the same numbers.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
	public class UpdateProfileAudit : ProtoItem
	{
		public string deviceCinta = string.Empty;
		[DefaultValue(null)]
		public UserProfileTO userProfile;
		
		public UpdateProfileAudit()
		{}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: deviceCinta = _input.ReadString(); break;
			case 2: userProfile = (UserProfileTO)_input.ReadObject(typeof(UserProfileTO)); break;
			default: _input.Skip(); break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, deviceCinta);
			// A null profile writes nothing under key 2, so a reader leaves userProfile at its
			// null default.
			if(userProfile != null) _output.Write(2, userProfile);
		}
	}
}
