using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A condition on the player, e.g. for a shop item or a feature flag. The base fields are written
    /// flat; each subtype nests its own fields under its own key (2 StatRequirement, 3
    /// DateTimeRequirement, 4 OrListRequirement, 5 RegionRequirement, 6 LanguageRequirement, 7
    /// DaysSincePurchaseRequirement, 8 DaysSinceLoginRequirement, 9 PurchaseLimitRequirement), which
    /// ReadAndCreate uses to pick the class.
    /// </summary>
    public class Requirement : RakshaItem, DerivedRakshaItem
    {
        public string id = string.Empty;

        public Requirement()
        {
        }

        public Requirement(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1U, this.id);
        }

        /// <summary>
        /// Scans ahead for the first subtype key to choose the class, then rewinds and reads the whole
        /// message into that instance; with no subtype key it is a plain Requirement.
        /// </summary>
        public static Requirement ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem checkpointItem = _input.StartCheckPoint();
            Requirement instance = null;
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
                        instance = new StatRequirement();
                        break;
                    case 3:
                        instance = new DateTimeRequirement();
                        break;
                    case 4:
                        instance = new OrListRequirement();
                        break;
                    case 5:
                        instance = new RegionRequirement();
                        break;
                    case 6:
                        instance = new LanguageRequirement();
                        break;
                    case 7:
                        instance = new DaysSincePurchaseRequirement();
                        break;
                    case 8:
                        instance = new DaysSinceLoginRequirement();
                        break;
                    case 9:
                        instance = new PurchaseLimitRequirement();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            while (instance == null);
            if (instance == null)
            {
                instance = new Requirement();
            }
            _input.RestoreCheckpoint(checkpointItem);
            _input.ReadObject(instance);
            return instance;
        }
    }
}
