namespace com.torvinex.alliances.model {
	using com.torvinex.common.notification.model;
	using raksha;
	using System.ComponentModel;
	
	/// <summary>
	/// Specifies the emblem for an alliance.
	/// <br/>
	/// The specific colors used for a given emblem are stored in the respective EmblemDefTO.
	/// </summary>
	public class EmblemTO : ProtoItem {
		/// <summary>
		/// Identifies which icon from EmblemDefTO.icon1 is to be used.
		/// </summary>
		[DefaultValue(0L)]
		public uint icon1 = 0;
		/// <summary>
		/// Identifies which icon from EmblemDefTO.icon2 is to be used.
		/// </summary>
		[DefaultValue(0L)]
		public uint icon2 = 0;
		/// <summary>
		/// Identifies which color from EmblemDefTO.tint1 is to be used.
		/// </summary>
		[DefaultValue(0L)]
		public uint tint1 = 0;
		/// <summary>
		/// Identifies which color from EmblemDefTO.tint2 is to be used.
		/// </summary>
		[DefaultValue(0L)]
		public uint tint2 = 0;
		
		public EmblemTO()
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				icon1 = _input.ReadUint();
				break;
			case 2:
				icon2 = _input.ReadUint();
				break;
			case 3:
				tint1 = _input.ReadUint();
				break;
			case 4:
				tint2 = _input.ReadUint();
				break;
			default:
				// Unknown field numbers are skipped rather than rejected, so a message from a
				// sender with extra fields still reads and the known fields keep their values.
				_input.Skip();
				break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			// A zero index is the default and is left off the wire; a reader that never sees the
			// key keeps the field at 0, so omitting it round-trips to the same value.
			if (icon1 != 0) {
				_output.Write(1, icon1);
			}
			if (icon2 != 0) {
				_output.Write(2, icon2);
			}
			if (tint1 != 0) {
				_output.Write(3, tint1);
			}
			if (tint2 != 0) {
				_output.Write(4, tint2);
			}
		}
	}
}
