using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// Something the player is given. The base fields are written flat; each subtype nests its own
    /// fields under its own key (2 PlayerBuffReward, 3 CurrencyReward, 4 SkinReward, 5 DroneReward,
    /// 6 SubscriptionReward), which ReadAndCreate uses to pick the class. A reward listed in the
    /// config's chest table names its chest in chest_id.
    /// </summary>
    public class Reward : RakshaItem, DerivedRakshaItem
    {
        [DefaultValue("")]
        public string Id = string.Empty;
        [DefaultValue("")]
        public string chest_id = string.Empty;

        public Reward()
        {
        }

        public Reward(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.Id = _input.ReadString();
                    break;
                case 7:
                    this.chest_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.Id))
            {
                _output.Write(1U, this.Id);
            }
            if (!string.IsNullOrEmpty(this.chest_id))
            {
                _output.Write(7U, this.chest_id);
            }
        }

        /// <summary>
        /// Scans ahead for the first subtype key to choose the class, then rewinds and reads the whole
        /// message into that instance; with no subtype key it is a plain Reward.
        /// </summary>
        public static Reward ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem checkpointItem = _input.StartCheckPoint();
            Reward instance = null;
            do
            {
                int key = _input.ReadFieldHeader();
                if (key == 0)
                {
                    break;
                }
                switch (key)
                {
                    case 2:
                        instance = new PlayerBuffReward();
                        break;
                    case 3:
                        instance = new CurrencyReward();
                        break;
                    case 4:
                        instance = new SkinReward();
                        break;
                    case 5:
                        instance = new DroneReward();
                        break;
                    case 6:
                        instance = new SubscriptionReward();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            while (instance == null);
            if (instance == null)
            {
                instance = new Reward();
            }
            _input.RestoreCheckpoint(checkpointItem);
            _input.ReadObject(instance);
            return instance;
        }
    }
}
