/*
 * Groups an ordered list of DestructionItem levels under an id. The id is serialized as key 1 and
 * the levels as object field 2.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using raksha;

  public class DestructionTemplate : RakshaItem
  {
    public string id = String.Empty;

    public DestructionItem[] destructionLevels = new DestructionItem[0];


    public DestructionTemplate()
      : base()
    {
    }

    public DestructionTemplate(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          this.id = _input.ReadString();
          break;
        case 2:
          // Replaces the whole array with the objects read, rather than adding to it.
          this.destructionLevels = (DestructionItem[])_input.ReadObjects(typeof(DestructionItem));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // The id is written even when it is empty.
      _output.Write(1, this.id);
      // A null array is skipped. A reader that finds no key 2 keeps the empty array from the
      // initializer.
      if (this.destructionLevels != null)
      {
        _output.Write(2, this.destructionLevels);
      }
    }
  }
}
