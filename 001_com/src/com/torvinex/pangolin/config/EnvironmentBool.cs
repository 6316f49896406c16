/*
 * Pairs a boolean value with an environment name and an environment group string. These are
 * serialized as keys 1 to 3, and empty strings and a false value are left out.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using System.ComponentModel;
  using raksha;

  public class EnvironmentBool : RakshaItem
  {
    [DefaultValue(false)]
    public bool value;

    [DefaultValue("")]
    public string environment = String.Empty;

    [DefaultValue("")]
    public string envGroup = String.Empty;


    public EnvironmentBool()
      : base()
    {
    }

    public EnvironmentBool(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // Key order differs from field order: keys 1 and 2 carry the strings and key 3 carries the
      // value.
      switch (_key)
      {
        case 1:
          this.environment = _input.ReadString();
          break;
        case 2:
          this.envGroup = _input.ReadString();
          break;
        case 3:
          this.value = _input.ReadBool();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!String.IsNullOrEmpty(this.environment))
      {
        _output.Write(1, this.environment);
      }
      if (!String.IsNullOrEmpty(this.envGroup))
      {
        _output.Write(2, this.envGroup);
      }
      // Only true is written. A reader that finds no key 3 keeps the default of false.
      if (this.value)
      {
        _output.Write(3, this.value);
      }
    }
  }
}
