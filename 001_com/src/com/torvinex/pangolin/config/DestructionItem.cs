/*
 * Describes one destruction level as a prefab and a pair of health thresholds. These are read and
 * written under keys 1 to 3, and empty or zero fields are left out of the output.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using System.ComponentModel;
  using raksha;

  public class DestructionItem : RakshaItem
  {
    [DefaultValue(0f)]
    public float maxHealthThreshold;

    [DefaultValue(0f)]
    public float minHealthThreshold;

    [DefaultValue("")]
    public string prefab = String.Empty;


    public DestructionItem()
      : base()
    {
    }

    public DestructionItem(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // Key numbers do not follow field order: key 1 is prefab, key 2 the maximum threshold and
      // key 3 the minimum threshold.
      switch (_key)
      {
        case 1:
          this.prefab = _input.ReadString();
          break;
        case 2:
          this.maxHealthThreshold = _input.ReadFloat();
          break;
        case 3:
          this.minHealthThreshold = _input.ReadFloat();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!String.IsNullOrEmpty(this.prefab))
      {
        _output.Write(1, this.prefab);
      }
      // A threshold of exactly 0 is not written. Reading it back leaves the field at its default
      // of 0, so the value survives a round trip.
      if (this.maxHealthThreshold != 0)
      {
        _output.Write(2, this.maxHealthThreshold);
      }
      if (this.minHealthThreshold != 0)
      {
        _output.Write(3, this.minHealthThreshold);
      }
    }
  }
}
