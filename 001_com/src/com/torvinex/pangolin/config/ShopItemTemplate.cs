using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// An item offered in the shop and the chest it gives.
    /// </summary>
    public class ShopItemTemplate : RakshaItem
    {
        [DefaultValue("")]
        public string Id = string.Empty;
        [DefaultValue("")]
        public string Chest_id = string.Empty;
        private ChestTemplate _Chest;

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
            if (!string.IsNullOrEmpty(this.Chest_id))
            {
                _output.Write(2U, this.Chest_id);
            }
        }
    }
}
