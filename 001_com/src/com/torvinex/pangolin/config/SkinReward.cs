/*
 * Adds a skin id to a Reward and nests it in the binary form: the base fields are written flat,
 * then this object is written again under key 4, where its own field appears as key 1. The _rwself
 * flag tells ReadKey and Write which level they are at. The Skin property resolves Skin_id through
 * the GameConfig database and caches the result.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A reward that gives a vehicle skin.
    /// </summary>
    public class SkinReward : Reward
    {
        [DefaultValue("")]
        public string Skin_id = string.Empty;
        private SkinConfig _Skin;
        /// <summary>
        /// True only while the nested key 4 message is being read or written; ReadKey and Write
        /// reset it afterwards so the next call treats keys as base keys again.
        /// </summary>
        private bool _rwself;

        public SkinReward()
        {
        }

        public SkinReward(RakshaRoot root) : base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public SkinConfig Skin
        {
            get
            {
                if (_IsPropertyDirty(_Skin, Skin_id))
                {
                    _Skin = this.GetDb<GameConfig>().GetSkinConfigById(Skin_id);
                }
                return _Skin;
            }
            set
            {
                Skin_id = (value == null ? string.Empty : value.id);
                _Skin = value;
            }
        }

        /// <summary>
        /// This class's own fields are nested under key 4 and read into this same object with
        /// _rwself set; every other key belongs to the base.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    // Inside the nested message key 1 is Skin_id, not the base's Id, which uses
                    // key 1 at the outer level.
                    case 1:
                        this.Skin_id = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if (_key == 4)
            {
                _rwself = true;
                _input.ReadObject((ProtoItem)this);
                _rwself = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!_rwself)
            {
                base.Write(_output);
                _rwself = true;
                // Writing this same object again with the flag set makes the recursive Write take
                // the branch below, so the nested message holds only Skin_id.
                _output.Write(4U, (ProtoItem)this, true);
                _rwself = false;
                return;
            }
            if (!string.IsNullOrEmpty(this.Skin_id))
            {
                _output.Write(1U, this.Skin_id);
            }
        }
    }
}
