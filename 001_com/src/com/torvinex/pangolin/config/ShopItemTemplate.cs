/*
 * Holds a shop item's id, its chest id, its requirements and a drone-menu flag as keys 1 to 4 of
 * the keyed binary form. The Chest property resolves Chest_id through the GameConfig database and
 * caches it. Requirements are read through Requirement.ReadAndCreate, so each element becomes the
 * subtype its keys name.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// An item offered in the shop, the chest it gives, and the requirements under which it is offered.
    /// </summary>
    public class ShopItemTemplate : RakshaItem
    {
        [DefaultValue("")]
        public string Id = string.Empty;
        [DefaultValue("")]
        public string Chest_id = string.Empty;
        /// <summary>
        /// Cached chest for Chest_id, looked up again by the Chest getter when _IsPropertyDirty
        /// reports it out of step with the id.
        /// </summary>
        private ChestTemplate _Chest;
        public Requirement[] requirements = new Requirement[0];
        [DefaultValue(false)]
        public bool IsDroneMenuItem = false;

        public ShopItemTemplate()
        {
        }

        public ShopItemTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public ChestTemplate Chest
        {
            get
            {
                if (_IsPropertyDirty(_Chest, Chest_id))
                {
                    _Chest = this.GetDb<GameConfig>().GetChestDatabaseById(Chest_id);
                }
                return _Chest;
            }
            set
            {
                // Copies the chest's id so Chest_id and the cache stay in step; a null value
                // clears both.
                Chest_id = (value == null ? string.Empty : value.id);
                _Chest = value;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.Id = _input.ReadString();
                    break;
                case 2:
                    this.Chest_id = _input.ReadString();
                    break;
                case 3:
                    // Passing Requirement.ReadAndCreate as the factory lets each element come back
                    // as its subtype, for example a RegionRequirement when its message carries key
                    // 5, rather than a plain Requirement.
                    this.requirements = (Requirement[])_input.ReadObjects(typeof(Requirement), Requirement.ReadAndCreate);
                    break;
                case 4:
                    this.IsDroneMenuItem = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The id is optional here and is left out when empty.
            if (!string.IsNullOrEmpty(this.Id))
            {
                _output.Write(1U, this.Id);
            }
            if (!string.IsNullOrEmpty(this.Chest_id))
            {
                _output.Write(2U, this.Chest_id);
            }
            if (this.requirements != null)
            {
                _output.Write(3U, this.requirements);
            }
            if (this.IsDroneMenuItem != false)
            {
                _output.Write(4U, this.IsDroneMenuItem);
            }
        }
    }
}
