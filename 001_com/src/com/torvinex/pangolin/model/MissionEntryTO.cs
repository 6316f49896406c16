/*
 * Wire form of one mission's state: its id, four flags, and start and current counters, under keys
 * 1, 4, 5, 6, 8, 9 and 10. ReadKey maps each of these keys to one field and skips any other key,
 * including the unused numbers between them.
 */
using ponshared.proto;
using raksha;
using System.ComponentModel;
namespace com.torvinex.pangolin.model
{
	public class MissionEntryTO : RakshaItem
	{
		[DefaultValue(null)]
		public string Mission;
		[DefaultValue(false)]
		public bool Complete;
		[DefaultValue(false)]
		public bool Resolved;
		[DefaultValue(false)]
		public bool IsNew;
		[DefaultValue(false)]
		public bool Active;
		[DefaultValue(0L)]
		public long Start;
		[DefaultValue(0L)]
		public long Current;
		public MissionEntryTO(): base()
		{
		}
		public MissionEntryTO(RakshaRoot root): base(root)
		{
		}
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				Mission = _input.ReadString();
				break;
			case 4:
				Complete = _input.ReadBool();
				break;
			case 5:
				Resolved = _input.ReadBool();
				break;
			case 6:
				IsNew = _input.ReadBool();
				break;
			case 8:
				Active = _input.ReadBool();
				break;
			case 9:
				Start = _input.ReadLong();
				break;
			case 10:
				Current = _input.ReadLong();
				break;
			default:
				 _input.Skip();
				break;
			}
		}
		/// <summary>
		/// Flags are written only when true and counters only when non-zero. A false or 0 is
		/// therefore sent as absence and reads back from the field initializers.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.Mission != string.Empty)
			{
				_output.Write(1, this.Mission);
			}
			if (this.Complete)
			{
				_output.Write(4, this.Complete);
			}
			if (this.Resolved)
			{
				_output.Write(5, this.Resolved);
			}
			if (this.IsNew)
			{
				_output.Write(6, this.IsNew);
			}
			if (this.Active)
			{
				_output.Write(8, this.Active);
			}
			if (this.Start != 0L)
			{
				_output.Write(9, this.Start);
			}
			if (this.Current != 0L)
			{
				_output.Write(10, this.Current);
			}
		}
	}
}
