/*
 * Holds an upgrade rank's stat condition, unlock cost and list of per-level costs, each read and
 * written as a nested object or array under keys 1 to 3.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
    public class UpgradeRanks : RakshaItem {
        [DefaultValue(null)] public StatCondition condition;
        [DefaultValue(null)] public Resource unlockCost;
        public Resource[] levelCosts = new Resource[0];
        
        public UpgradeRanks()
        {
        }
        
        public UpgradeRanks(RakshaRoot root) : base (root) 
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
            case 1: condition = (StatCondition)_input.ReadObject(typeof(StatCondition)); break;
            case 2: unlockCost = (Resource)_input.ReadObject(typeof(Resource)); break;
            case 3: levelCosts = (Resource[])_input.ReadObjects(typeof(Resource)); break;
            default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            if (condition != null) _output.Write(1, condition, true);
            if (unlockCost != null) _output.Write(2, unlockCost, true);
            // levelCosts is written whenever it is non-null, so its empty initial array still
            // produces key 3, while condition and unlockCost are left out while null.
            if (levelCosts != null) _output.Write(3, levelCosts);
        }
    }
}
