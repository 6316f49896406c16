/*
 * Reads and writes an upgrade's type and level by key: the type as an unsigned varint under key 1
 * and the level as an int under key 2.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.pangolin.config;

namespace ponshared.proto
{
    /// <summary>
    /// The level of one upgrade the player owns on a vehicle or drone.
    /// </summary>
    public class UpgradeItem : RakshaItem
    {
        [DefaultValue(UpgradeType.None)]
        public UpgradeType upgradeType = UpgradeType.None;
        [DefaultValue(0)]
        public int level = 0;

        public UpgradeItem()
        {
        }

        public UpgradeItem(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // The uint is cast straight to the enum, so a number without a named member is
                    // kept as it is.
                    this.upgradeType = (UpgradeType)_input.ReadUint();
                    break;
                case 2:
                    this.level = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Default values (None and level 0) are not written, so they read back as the field
            // defaults.
            if (this.upgradeType != UpgradeType.None)
            {
                _output.Write(1U, (uint)this.upgradeType);
            }
            if (this.level != 0)
            {
                _output.Write(2U, this.level);
            }
        }
    }
}
