/*
 * Maps a crew logo id to a sprite name under keys 1 and 2.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class CrewLogoConfig : RakshaItem
	{
		public CrewLogoConfig() : base() {}

		public CrewLogoConfig(RakshaRoot root) : base(root) {}

		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string sprite = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
			case 1: id = _input.ReadString(); break;
			case 2: sprite = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// Unlike most items here, the id is omitted when empty, so an item with no id writes
			// no key 1 at all.
			if (!string.IsNullOrEmpty(id)) {
				_output.Write(1, id);
			}
			if (!string.IsNullOrEmpty(sprite)) {
				_output.Write(2, sprite);
			}
		}
	}
}
