/*
 * Holds the whole player profile as fields under keys 1 to 27. ReadKey and Write map the same key
 * to the same field. Strings, scalars and single nested objects are written only when they differ
 * from their defaults or are not null. Arrays are written whenever they are not null. A field
 * whose key is absent keeps its initializer, so a null array or object, an empty string or
 * LeagueTier 1 all read back into a new instance as the initializer value.
 */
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
        /// <summary>
        /// Every array starts empty rather than null. A null array is not written, so on a new
        /// instance it reads back as this empty array.
        /// </summary>
        public VehicleProfileTO[] Vehicles = new VehicleProfileTO[0];
        public DroneProfileTO[] Drones = new DroneProfileTO[0];
        public MissionEntryTO[] Missions = new MissionEntryTO[0];
        /// <summary>
        /// Single nested objects default to null and are written only when set. When key 6 is
        /// missing, Event stays null after reading.
        /// </summary>
        [DefaultValue(null)]
        public EventEntryTO Event;
        public ActiveBuffTO[] ActiveBuffs = new ActiveBuffTO[0];
        public BoxedGachaRecordTO[] GachaRecords = new BoxedGachaRecordTO[0];
        [DefaultValue(null)]
        public CurrentSubscription Subscription;
        [DefaultValue("")]
        public string LocalClide = string.Empty;
        [DefaultValue("")]
        public string ProfileImage = string.Empty;
        [DefaultValue(false)]
        public bool RequireNewName = false;
        /// <summary>
        /// Resource and UpgradeItem come from other namespaces, named in full here, and are read
        /// and written like the other arrays.
        /// </summary>
        public com.torvinex.pangolin.config.Resource[] Resources = new com.torvinex.pangolin.config.Resource[0];
        [DefaultValue("")]
        public string CurrentVehicle = string.Empty;
        public ponshared.proto.UpgradeItem[] Upgrades = new ponshared.proto.UpgradeItem[0];
        public StatEntryTO[] Stats = new StatEntryTO[0];
        public PurchaseRecordTO[] Purchases = new PurchaseRecordTO[0];
        [DefaultValue(0L)]
        public long PreviousLoginMs = 0L;
        [DefaultValue(0L)]
        public long LastLoginMs = 0L;
        /// <summary>
        /// The default is 1, not 0. Write skips key 20 for tier 1, so a new instance reads a
        /// missing tier as 1.
        /// </summary>
        [DefaultValue(1)]
        public int LeagueTier = 1;
        [DefaultValue(false)]
        public bool LeagueBossKilled = false;
        public string[] Skins = new string[0];
        public string[] SeenSkins = new string[0];
        public string[] SelectedRaceBoosts = new string[0];
        [DefaultValue(null)]
        public VideoEntryTO VideoEntry;
        public string[] CompletedTutorials = new string[0];
        public VideoEntryTO[] VideoOffers = new VideoEntryTO[0];

        public UserProfileTO()
        {
        }

        /// <summary>
        /// Each case replaces the whole field with what was read, so a key that repeats keeps only
        /// its last value. The casts expect ReadObjects and ReadObject to return the type that was
        /// requested.
        /// </summary>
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
                case 10:
                    this.LocalClide = _input.ReadString();
                    break;
                case 11:
                    this.ProfileImage = _input.ReadString();
                    break;
                case 12:
                    this.RequireNewName = _input.ReadBool();
                    break;
                case 13:
                    this.Resources = (com.torvinex.pangolin.config.Resource[])_input.ReadObjects(typeof(com.torvinex.pangolin.config.Resource));
                    break;
                case 14:
                    this.CurrentVehicle = _input.ReadString();
                    break;
                case 15:
                    this.Upgrades = (ponshared.proto.UpgradeItem[])_input.ReadObjects(typeof(ponshared.proto.UpgradeItem));
                    break;
                case 16:
                    this.Stats = (StatEntryTO[])_input.ReadObjects(typeof(StatEntryTO));
                    break;
                case 17:
                    this.Purchases = (PurchaseRecordTO[])_input.ReadObjects(typeof(PurchaseRecordTO));
                    break;
                case 18:
                    this.PreviousLoginMs = _input.ReadLong();
                    break;
                case 19:
                    this.LastLoginMs = _input.ReadLong();
                    break;
                case 20:
                    this.LeagueTier = _input.ReadInt();
                    break;
                case 21:
                    this.LeagueBossKilled = _input.ReadBool();
                    break;
                case 22:
                    this.Skins = _input.ReadStrings();
                    break;
                case 23:
                    this.SeenSkins = _input.ReadStrings();
                    break;
                case 24:
                    this.SelectedRaceBoosts = _input.ReadStrings();
                    break;
                case 25:
                    this.VideoEntry = (VideoEntryTO)_input.ReadObject(typeof(VideoEntryTO));
                    break;
                case 26:
                    this.CompletedTutorials = _input.ReadStrings();
                    break;
                case 27:
                    this.VideoOffers = (VideoEntryTO[])_input.ReadObjects(typeof(VideoEntryTO));
                    break;
                // Keys outside 1 to 27 are skipped, so newer data with extra keys still loads.
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// The order here follows the key numbers. Each condition mirrors the field's default, so a
        /// new profile writes none of the scalar or string keys.
        /// </summary>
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
            // Only null is checked. An empty array passes this test and is handed to Write under
            // its key.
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
                // Single nested objects pass true as a third argument, and the arrays use the
                // two-argument overload.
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
            if (!string.IsNullOrEmpty(this.LocalClide))
            {
                _output.Write(10U, this.LocalClide);
            }
            if (!string.IsNullOrEmpty(this.ProfileImage))
            {
                _output.Write(11U, this.ProfileImage);
            }
            if (this.RequireNewName != false)
            {
                _output.Write(12U, this.RequireNewName);
            }
            if (this.Resources != null)
            {
                _output.Write(13U, this.Resources);
            }
            if (!string.IsNullOrEmpty(this.CurrentVehicle))
            {
                _output.Write(14U, this.CurrentVehicle);
            }
            if (this.Upgrades != null)
            {
                _output.Write(15U, this.Upgrades);
            }
            if (this.Stats != null)
            {
                _output.Write(16U, this.Stats);
            }
            if (this.Purchases != null)
            {
                _output.Write(17U, this.Purchases);
            }
            if (this.PreviousLoginMs != 0L)
            {
                _output.Write(18U, this.PreviousLoginMs);
            }
            if (this.LastLoginMs != 0L)
            {
                _output.Write(19U, this.LastLoginMs);
            }
            // Compares against 1 to match the initializer and DefaultValue, not against 0. A tier
            // of 0 is therefore written, while a tier of 1 is not.
            if (this.LeagueTier != 1)
            {
                _output.Write(20U, this.LeagueTier);
            }
            if (this.LeagueBossKilled != false)
            {
                _output.Write(21U, this.LeagueBossKilled);
            }
            // The string arrays from Skins through CompletedTutorials are written under keys 22 to
            // 26 whenever they are not null.
            if (this.Skins != null)
            {
                _output.Write(22U, this.Skins);
            }
            if (this.SeenSkins != null)
            {
                _output.Write(23U, this.SeenSkins);
            }
            if (this.SelectedRaceBoosts != null)
            {
                _output.Write(24U, this.SelectedRaceBoosts);
            }
            if (this.VideoEntry != null)
            {
                _output.Write(25U, this.VideoEntry, true);
            }
            if (this.CompletedTutorials != null)
            {
                _output.Write(26U, this.CompletedTutorials);
            }
            // VideoOffers reuses the VideoEntryTO type of the single VideoEntry at key 25 but is
            // stored as an array under its own key.
            if (this.VideoOffers != null)
            {
                _output.Write(27U, this.VideoOffers);
            }
        }
    }
}
