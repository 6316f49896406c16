/*
 * Holds the app's version, id and platform under keys 1 to 3. Version and id are always written.
 * Platform is written as a uint only when it is not NA, and a reader that finds no key 3 keeps the
 * NA initializer.
 */
using System.ComponentModel;
using raksha;
using raksha.Extension;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.model
{
	public class AnalyticsAppDataTO : ProtoItem
	{
		public string version = string.Empty;

		public string id = string.Empty;

		[DefaultValue(Platform.NA)]
		public Platform platform = Platform.NA;

		public AnalyticsAppDataTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1: version = _input.ReadString (); break;
			case 2: id = _input.ReadString (); break;
			case 3: platform = (Platform)_input.ReadUint (); break;

			default: _input.Skip (); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write (1, this.version);
			_output.Write (2, this.id);
			if (this.platform != Platform.NA) {
				_output.Write (3, (uint)this.platform);
			}
		}
	}
}
