/*
 * Groups the app, session and client analytics records as nested objects under keys 1 to 3. Write
 * emits each one only when it is not null. ReadKey reads each through ReadObject with its concrete
 * type, so an absent key leaves that part null after reading.
 */
using System.ComponentModel;
using raksha;
using raksha.Extension;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.model
{
	public class AnalyticsDataTO : ProtoItem
	{
		[DefaultValue(null)]
		public AnalyticsAppDataTO app = null;

		[DefaultValue(null)]
		public AnalyticsSessionDataTO session = null;

		[DefaultValue(null)]
		public AnalyticsClientDataTO client = null;

		public AnalyticsDataTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1: app = (AnalyticsAppDataTO)_input.ReadObject (typeof(AnalyticsAppDataTO)); break;
			case 2: session = (AnalyticsSessionDataTO)_input.ReadObject (typeof(AnalyticsSessionDataTO)); break;
			case 3: client = (AnalyticsClientDataTO)_input.ReadObject (typeof(AnalyticsClientDataTO)); break;

			default: _input.Skip (); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.app != null) {
				_output.Write (1, this.app, true);
			}
			if (this.session != null) {
				_output.Write (2, this.session, true);
			}
			if (this.client != null) {
				_output.Write (3, this.client, true);
			}
		}
	}
}
