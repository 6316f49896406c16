using ponshared.proto;
using raksha;
using System;
using System.ComponentModel;
namespace com.torvinex.pangolin.model
{
	public class EventEntryTO : ProtoItem
	{
		[DefaultValue("")]
		public string ActiveEvent = string.Empty;
		/// <summary>
		/// The current active mission.
		/// 
		/// This is where the mission ends up when it has been unlocked, but not yet started
		/// </summary>
		[DefaultValue(null)]
		public MissionEntryTO ActiveMission;
		/// <summary>
		/// Keeps track of which missions the user has already completed
		/// </summary>
		public string[] CompletedMissions = new string[0];
		/// <summary>
		/// Type describing current state of player's participation in event
		/// </summary>
		[DefaultValue(EventStateType.Inactive)]
		public EventStateType EventState;
		public EventEntryTO(): base()
		{
		}
		/// <summary>
		/// Key 4 has no case and is skipped like any unknown key. The numbers here must stay in
		/// step with Write.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				ActiveEvent = _input.ReadString();
				break;
			case 2:
				ActiveMission = (MissionEntryTO)_input.ReadObject(typeof(MissionEntryTO));
				break;
			case 3:
				CompletedMissions = _input.ReadStrings();
				break;
			case 5:
				// The enum travels as the uint of its int value in both directions, so existing
				// enum values must keep their numbers.
				EventState = (EventStateType) ((int) _input.ReadUint());
				break;
			default:
				 _input.Skip();
				break;
			}
		}
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.ActiveEvent))
			{
				_output.Write(1, this.ActiveEvent);
			}
			if (this.ActiveMission != null)
			{
				_output.Write(2, (ProtoItem) this.ActiveMission, true);
			}
			// CompletedMissions is written on every call, with no null or empty check.
			_output.Write(3, this.CompletedMissions);
			// Inactive matches the DefaultValue attribute and is not written.
			if (this.EventState != EventStateType.Inactive)
			{
				_output.Write(5, (uint) ((int) this.EventState));
			}
		}
	}
}
