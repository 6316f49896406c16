using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.model
{
    /// <summary>
    /// The player profile as it is sent to the server and saved: name, server id, and the
    /// vehicles, drones, missions, event, buffs, gacha records and subscription the player holds.
    /// </summary>
    public class UserProfileTO : ProtoItem
    {
        [DefaultValue("")]
        public string Name = string.Empty;
        [DefaultValue("")]
        public string ServerClide = string.Empty;
        public VehicleProfileTO[] Vehicles = new VehicleProfileTO[0];
        public DroneProfileTO[] Drones = new DroneProfileTO[0];
        public MissionEntryTO[] Missions = new MissionEntryTO[0];
        [DefaultValue(null)]
        public EventEntryTO Event;
        public ActiveBuffTO[] ActiveBuffs = new ActiveBuffTO[0];
        public BoxedGachaRecordTO[] GachaRecords = new BoxedGachaRecordTO[0];
        [DefaultValue(null)]
        public CurrentSubscription Subscription;

        public UserProfileTO()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.Name = _input.ReadString();
                    break;
                case 2:
                    this.ServerClide = _input.ReadString();
                    break;
                case 3:
                    this.Vehicles = (VehicleProfileTO[])_input.ReadObjects(typeof(VehicleProfileTO));
                    break;
                case 4:
                    this.Drones = (DroneProfileTO[])_input.ReadObjects(typeof(DroneProfileTO));
                    break;
                case 5:
                    this.Missions = (MissionEntryTO[])_input.ReadObjects(typeof(MissionEntryTO));
                    break;
                case 6:
                    this.Event = (EventEntryTO)_input.ReadObject(typeof(EventEntryTO));
                    break;
                case 7:
                    this.ActiveBuffs = (ActiveBuffTO[])_input.ReadObjects(typeof(ActiveBuffTO));
                    break;
                case 8:
                    this.GachaRecords = (BoxedGachaRecordTO[])_input.ReadObjects(typeof(BoxedGachaRecordTO));
                    break;
                case 9:
                    this.Subscription = (CurrentSubscription)_input.ReadObject(typeof(CurrentSubscription));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.Name))
            {
                _output.Write(1U, this.Name);
            }
            if (!string.IsNullOrEmpty(this.ServerClide))
            {
                _output.Write(2U, this.ServerClide);
            }
            if (this.Vehicles != null)
            {
                _output.Write(3U, this.Vehicles);
            }
            if (this.Drones != null)
            {
                _output.Write(4U, this.Drones);
            }
            if (this.Missions != null)
            {
                _output.Write(5U, this.Missions);
            }
            if (this.Event != null)
            {
                _output.Write(6U, this.Event, true);
            }
            if (this.ActiveBuffs != null)
            {
                _output.Write(7U, this.ActiveBuffs);
            }
            if (this.GachaRecords != null)
            {
                _output.Write(8U, this.GachaRecords);
            }
            if (this.Subscription != null)
            {
                _output.Write(9U, this.Subscription, true);
            }
        }
    }
}
