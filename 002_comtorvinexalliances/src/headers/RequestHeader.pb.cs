/*
 * Empty protocol-buffer header for each alliance request: it writes no fields, and on read it
 * skips every key.
 */
using RakshaProtobuf = raksha;
using System;

namespace com.torvinex.alliances.headers {
	public class RequestHeader : RakshaProtobuf.ProtoItem {

		#region constructors

		public RequestHeader() {}

		#endregion


		#region reader & writer
	
		protected override void ReadKey(Int32 _key, RakshaProtobuf.ProtoInput _input) {
			_input.Skip();
		}

		public override void Write(RakshaProtobuf.ProtoOutput _output) {
		}

		#endregion

	}
}
