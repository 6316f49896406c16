/*
 * Describes a vehicle livery entry by slot, mask and icon, stored as keys 1 to 3 and left out on
 * write when zero or empty.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
    public class VehicleLiveryTemplate : RakshaItem {
        [DefaultValue(LiverySlot.None)] 
        public LiverySlot slot;
        [DefaultValue("")]
        public string mask = string.Empty;
        [DefaultValue("")]
        public string icon = string.Empty;
        
        public VehicleLiveryTemplate()
        {
        }
        
        public VehicleLiveryTemplate(RakshaRoot root) : base (root) 
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
            case 1: slot = (LiverySlot)_input.ReadUint(); break;
            case 2: mask = _input.ReadString(); break;
            case 3: icon = _input.ReadString(); break;
            default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            // The slot is cast through uint in both directions; a slot whose numeric value is 0
            // writes nothing, and reading then leaves the field at its default of zero.
            if (slot != (LiverySlot)0) _output.Write(1, (uint)slot);
            if (!string.IsNullOrEmpty(mask)) _output.Write(2, mask);
            if (!string.IsNullOrEmpty(icon)) _output.Write(3, icon);
        }
    }
}
