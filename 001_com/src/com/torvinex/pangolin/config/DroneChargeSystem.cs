/*
 * Describes how a drone charges: an upgrade type, a stat type, a list of charge values, and a buff
 * and a pickup referenced by id. The chargeBuff and chargePickup properties resolve those ids
 * through the GameConfig database and cache the results. ReadKey and Write handle only the ids and
 * scalars, under keys 1, 2, 3, 5 and 6. Enum fields travel as unsigned integers and are left out
 * when None, and empty id strings are left out too.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using System.ComponentModel;
  using raksha;

  public class DroneChargeSystem : RakshaItem
  {
    private BuffTemplate _chargeBuff;

    private PickupTemplate _chargePickup;

    [DefaultValue(UpgradeType.None)]
    public UpgradeType upgradeType = UpgradeType.None;

    [DefaultValue("")]
    public string chargeBuff_id = String.Empty;

    [DefaultValue(StatType.None)]
    public StatType chargeType = StatType.None;

    [DefaultValue("")]
    public string chargePickup_id = String.Empty;

    /// <summary>
    /// Written on every Write under key 6, with no null check. A read of key 6 replaces the whole
    /// array.
    /// </summary>
    public long[] chargeValues = new long[0];


    public DroneChargeSystem()
      : base()
    {
    }

    public DroneChargeSystem(RakshaRoot root)
      : base(root)
    {
    }

    [global::JsonFx.Json.JsonIgnore]
    public BuffTemplate chargeBuff
    {
      get
      {
        // The lookup runs only when _IsPropertyDirty returns true for the cached buff and
        // chargeBuff_id. Otherwise the cached object is returned.
        if (this._IsPropertyDirty(this._chargeBuff, this.chargeBuff_id))
        {
          this._chargeBuff = this.GetDb<GameConfig>().GetBuffDatabaseById(this.chargeBuff_id);
        }
        return this._chargeBuff;
      }
      set
      {
        // Assigning null stores an empty id, which Write then omits.
        this.chargeBuff_id = (value == null) ? String.Empty : value.id;
        this._chargeBuff = value;
      }
    }

    [global::JsonFx.Json.JsonIgnore]
    public PickupTemplate chargePickup
    {
      get
      {
        // Uses the same cache rule as chargeBuff, checked against chargePickup_id.
        if (this._IsPropertyDirty(this._chargePickup, this.chargePickup_id))
        {
          this._chargePickup = this.GetDb<GameConfig>().GetPickupDatabaseById(this.chargePickup_id);
        }
        return this._chargePickup;
      }
      set
      {
        // Assigning null stores an empty id, so key 5 is not written.
        this.chargePickup_id = (value == null) ? String.Empty : value.id;
        this._chargePickup = value;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // Key 4 has no case here and is skipped along with any other unknown key.
      switch (_key)
      {
        case 1:
          this.upgradeType = (UpgradeType)(int)_input.ReadUint();
          break;
        case 2:
          this.chargeBuff_id = _input.ReadString();
          break;
        case 3:
          // The uint is cast through int to StatType, matching the (uint) cast in Write.
          this.chargeType = (StatType)(int)_input.ReadUint();
          break;
        case 5:
          this.chargePickup_id = _input.ReadString();
          break;
        case 6:
          this.chargeValues = _input.ReadLongs();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (this.upgradeType != UpgradeType.None)
      {
        _output.Write(1, (uint)this.upgradeType);
      }
      if (!String.IsNullOrEmpty(this.chargeBuff_id))
      {
        _output.Write(2, this.chargeBuff_id);
      }
      if (this.chargeType != StatType.None)
      {
        _output.Write(3, (uint)this.chargeType);
      }
      if (!String.IsNullOrEmpty(this.chargePickup_id))
      {
        _output.Write(5, this.chargePickup_id);
      }
      _output.Write(6, this.chargeValues);
    }
  }
}
