/*
 * Ties an upgrade type to a list of charge buffs kept as ids. The chargeBuff property turns those
 * ids into BuffTemplate objects through the GameConfig database on first use. Serialization
 * carries only the upgrade type and the id strings.
 */
namespace com.torvinex.pangolin.config
{
  using System.ComponentModel;
  using raksha;

  public class DroneBuffSystem : RakshaItem
  {
    private BuffTemplate[] _chargeBuff;

    [DefaultValue(UpgradeType.None)]
    public UpgradeType upgradeType = UpgradeType.None;

    public string[] chargeBuff_id = new string[0];


    public DroneBuffSystem()
      : base()
    {
    }

    public DroneBuffSystem(RakshaRoot root)
      : base(root)
    {
    }

    [global::JsonFx.Json.JsonIgnore]
    public BuffTemplate[] chargeBuff
    {
      get
      {
        // The lookup runs only while the cache is null. After that, the array is reused until the
        // setter replaces it, so changing chargeBuff_id alone does not refresh it.
        if (this._chargeBuff == null)
        {
          this._chargeBuff = this.GetDb<GameConfig>().GetBuffDatabaseList(this.chargeBuff_id);
        }
        return this._chargeBuff;
      }
      set
      {
        // Ids are taken from each template's id in list order, which keeps the ids and the cached
        // objects in step.
        this.chargeBuff_id = this._GetListIds(value, delegate (BuffTemplate o) { return o.id; });
        this._chargeBuff = value;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          // Read as a uint and cast through int to the enum, matching the (uint) cast in Write.
          this.upgradeType = (UpgradeType)(int)_input.ReadUint();
          break;
        case 2:
          this.chargeBuff_id = _input.ReadStrings();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // None is the default and is not written. A read with no key 1 keeps the None from the
      // initializer.
      if (this.upgradeType != UpgradeType.None)
      {
        _output.Write(1, (uint)this.upgradeType);
      }
      // The id list is written on every call, with no null check.
      _output.Write(2, this.chargeBuff_id);
    }
  }
}
