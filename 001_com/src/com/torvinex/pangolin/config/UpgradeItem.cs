/*
 * Describes one upgrade: its type, level cap and costs, display strings, star counts, up to three
 * unlock requirements, a category and a sound. ReadKey fills one field per key. It builds nested
 * Resource and requirement objects through ReadObject or ReadObjects, given the expected type, and
 * casts the result. Write emits scalars only when they differ from zero or empty, and objects or
 * arrays only when they are non-null. A freshly constructed item therefore writes just key 4,
 * holding its empty levelCost array.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
    public class UpgradeItem : RakshaItem {
        [DefaultValue(UpgradeType.None)] 
        public UpgradeType upgradeType = UpgradeType.None;
        [DefaultValue(0)]
        public int maxLevel;
        [DefaultValue(null)] public Resource unlockCost;
        /// <summary>
        /// levelCost starts as an empty array, and Write sends key 4 whenever it is non-null, so an
        /// empty array is still written.
        /// </summary>
        public Resource[] levelCost = new Resource[0];
        [DefaultValue("")]
        public string locString = string.Empty;
        [DefaultValue("")]
        public string icon = string.Empty;
        [DefaultValue("")]
        public string locDesc = string.Empty;
        /// <summary>
        /// Both stars and levelsPerStar are plain ints that default to 0 and are written on keys 8
        /// and 9 only when non-zero.
        /// </summary>
        [DefaultValue(0)]
        public int stars;
        [DefaultValue(0)]
        public int levelsPerStar;
        [DefaultValue(null)] public VehicleUnlockRequirementOtherVehicle requireOtherVehicle;
        [DefaultValue(null)] public VehicleUnlockRequirementPlayerLevel requirePlayerLevel;
        [DefaultValue(null)] public VehicleUnlockRequirementStat requireStat;
        /// <summary>
        /// Written on key 33 only when its numeric value is non-zero.
        /// </summary>
        [DefaultValue(UpgradeCategoryType.NA)]
        public UpgradeCategoryType upgradeCategory;
        [DefaultValue("")]
        public string sfx = string.Empty;
        
        public UpgradeItem()
        {
        }
        
        public UpgradeItem(RakshaRoot root) : base (root) 
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
            case 1: upgradeType = (UpgradeType)_input.ReadUint(); break;
            case 2: maxLevel = _input.ReadInt(); break;
            // ReadObject is given the expected type and its result is cast to that type;
            // ReadObjects does the same for the array on key 4.
            case 3: unlockCost = (Resource)_input.ReadObject(typeof(Resource)); break;
            case 4: levelCost = (Resource[])_input.ReadObjects(typeof(Resource)); break;
            case 5: locString = _input.ReadString(); break;
            case 6: icon = _input.ReadString(); break;
            case 7: locDesc = _input.ReadString(); break;
            case 8: stars = _input.ReadInt(); break;
            case 9: levelsPerStar = _input.ReadInt(); break;
            // Requirement keys continue at 30 after the display keys stop at 9; each requirement
            // is optional and stays null when its key is absent.
            case 30: requireOtherVehicle = (VehicleUnlockRequirementOtherVehicle)_input.ReadObject(typeof(VehicleUnlockRequirementOtherVehicle)); break;
            case 31: requirePlayerLevel = (VehicleUnlockRequirementPlayerLevel)_input.ReadObject(typeof(VehicleUnlockRequirementPlayerLevel)); break;
            case 32: requireStat = (VehicleUnlockRequirementStat)_input.ReadObject(typeof(VehicleUnlockRequirementStat)); break;
            case 33: upgradeCategory = (UpgradeCategoryType)_input.ReadUint(); break;
            case 34: sfx = _input.ReadString(); break;
            default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            if (upgradeType != UpgradeType.None) _output.Write(1, (uint)upgradeType);
            if (maxLevel != 0) _output.Write(2, maxLevel);
            // Single nested objects are written with a true flag, while arrays such as levelCost
            // use the overload without it.
            if (unlockCost != null) _output.Write(3, unlockCost, true);
            if (levelCost != null) _output.Write(4, levelCost);
            if (!string.IsNullOrEmpty(locString)) _output.Write(5, locString);
            if (!string.IsNullOrEmpty(icon)) _output.Write(6, icon);
            if (!string.IsNullOrEmpty(locDesc)) _output.Write(7, locDesc);
            if (stars != 0) _output.Write(8, stars);
            if (levelsPerStar != 0) _output.Write(9, levelsPerStar);
            if (requireOtherVehicle != null) _output.Write(30, requireOtherVehicle, true);
            if (requirePlayerLevel != null) _output.Write(31, requirePlayerLevel, true);
            if (requireStat != null) _output.Write(32, requireStat, true);
            if (upgradeCategory != (UpgradeCategoryType)0) _output.Write(33, (uint)upgradeCategory);
            if (!string.IsNullOrEmpty(sfx)) _output.Write(34, sfx);
        }
    }
}
