/*
 * Holds a minimum and a maximum number of days since purchase as a Requirement, serialized as a
 * nested message under key 7 of the base data. ReadKey and Write use _rwself to choose between
 * base fields and own fields, and each own field is written only when it differs from its default
 * of 0 or -1.
 */
namespace com.torvinex.pangolin.config
{
  using System.ComponentModel;
  using raksha;

  public class DaysSincePurchaseRequirement : Requirement
  {
    [DefaultValue(0f)]
    public float MinDays;

    /// <summary>
    /// -1 is the default. Write omits it, and a read with no key 2 keeps the -1 from this
    /// initializer.
    /// </summary>
    [DefaultValue(-1f)]
    public float MaxDays = -1;


    public DaysSincePurchaseRequirement()
      : base()
    {
    }

    public DaysSincePurchaseRequirement(RakshaRoot root)
      : base(root)
    {
    }

    private bool _rwself = false;
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // if this class is being read
      if (_rwself)
      {
        // switch for known fields
        switch (_key)
        {
          case 1:
            this.MinDays = _input.ReadFloat();
            break;
          case 2:
            this.MaxDays = _input.ReadFloat();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if (_key == 7)
      {
        // The flag routes ReadKey calls made inside ReadObject(this) to keys 1 and 2 above. It is
        // cleared once the nested message has been read.
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      }
      else
      {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // if parent class is writing this instance
      if (!_rwself)
      {
        // Base fields are written first, then this object as field 7. The flag set around that
        // call makes a re-entered Write emit keys 1 and 2 instead of repeating this branch.
        base.Write(_output);
        _rwself = true;
        _output.Write(7, this, true);
        _rwself = false;
        return;
      }

      if (this.MinDays != 0)
      {
        _output.Write(1, this.MinDays);
      }
      if (this.MaxDays != -1)
      {
        _output.Write(2, this.MaxDays);
      }
    }
  }
}
