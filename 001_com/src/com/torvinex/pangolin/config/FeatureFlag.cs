/*
 * Names a feature by id with an on/off switch and an optional requirement, read and written under
 * protocol keys 1 to 3.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class FeatureFlag : RakshaItem
	{
		public string id = string.Empty;
		[DefaultValue(false)]
		public bool enabled = false;
		[DefaultValue(null)]
		public Requirement requirement = null;

		public FeatureFlag() {}
		public FeatureFlag(RakshaRoot root) : base(root) {}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				id = _input.ReadString();
				break;
			case 2:
				enabled = _input.ReadBool();
				break;
			case 3:
				// Requirement.ReadAndCreate builds the requirement from the stream; when key 3 is
				// absent it stays null, which Write also skips.
				requirement = Requirement.ReadAndCreate(_input);
				break;
			default:
				_input.Skip();
				break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, id);
			if (enabled) _output.Write(2, enabled);
			if (requirement != null) _output.Write(3, requirement, true);
		}
	}
}
