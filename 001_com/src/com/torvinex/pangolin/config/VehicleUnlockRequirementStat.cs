/*
 * Pairs a StatType with a long value and serves as the stat unlock requirement that
 * VehicleTemplate embeds under key 33. stat travels as a uint under key 1, and value travels under
 * key 3.
 */
namespace com.torvinex.pangolin.config {
  public class VehicleUnlockRequirementStat : raksha.RakshaItem {
    [System.ComponentModel.DefaultValueAttribute(0L)]
    public long value;
    [System.ComponentModel.DefaultValueAttribute(StatType.None)]
    public StatType stat = StatType.None;
    public VehicleUnlockRequirementStat() {
    }
    public VehicleUnlockRequirementStat(raksha.RakshaRoot root) : 
            base(root) {
    }
    protected override void ReadKey(int _key, raksha.ProtoInput _input) {
      switch (_key) {
        case 1:
          this.stat = ((StatType)(_input.ReadUint()));
          break;
        // Key 2 has no case, so it is skipped by the default branch.
        case 3:
          this.value = _input.ReadLong();
          break;
        default:
          _input.Skip();
          break;
      }
    }
    /// <summary>
    /// Each field is omitted when it holds its default, StatType.None or 0.
    /// </summary>
    public override void Write(raksha.ProtoOutput _output) {
      if ((StatType.None != this.stat)) {
        _output.Write(1, ((uint)(this.stat)));
      }
      if ((0L != this.value)) {
        _output.Write(3, this.value);
      }
    }
  }
}
