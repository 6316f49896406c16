/*
 * Holds a player-level threshold that VehicleTemplate embeds under key 32, serialised as an int
 * under key 1.
 */
namespace com.torvinex.pangolin.config {
  public class VehicleUnlockRequirementPlayerLevel : raksha.RakshaItem {
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int level;
    public VehicleUnlockRequirementPlayerLevel() {
    }
    public VehicleUnlockRequirementPlayerLevel(raksha.RakshaRoot root) : 
            base(root) {
    }
    protected override void ReadKey(int _key, raksha.ProtoInput _input) {
      switch (_key) {
        case 1:
          this.level = _input.ReadInt();
          break;
        default:
          _input.Skip();
          break;
      }
    }
    /// <summary>
    /// A level of 0 is not written, and a reader that finds no key 1 leaves level at 0, so both
    /// cases read back the same.
    /// </summary>
    public override void Write(raksha.ProtoOutput _output) {
      if ((0 != this.level)) {
        _output.Write(1, this.level);
      }
    }
  }
}
