/*
 * Stores a bot's name and picture strings under keys 1 and 2. Write omits a null or empty string,
 * so a reader keeps the empty-string initializer.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class BotTemplate : RakshaItem
	{
		public BotTemplate() : base() {}

		public BotTemplate(RakshaRoot root) : base(root) {}

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string picture = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: name = _input.ReadString(); break;
				case 2: picture = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(name)) {
				_output.Write(1, name);
			}
			if (!string.IsNullOrEmpty(picture)) {
				_output.Write(2, picture);
			}
		}
	}
}
