/*
 * Extends Reward with a drone referenced by id. The Drone property resolves Drone_id through the
 * GameConfig database and caches the result. The id travels as key 1 inside a nested message
 * placed under key 5 of the base Reward data, and _rwself chooses between the base path and the
 * own-field path.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using System.ComponentModel;
  using raksha;

  public class DroneReward : Reward
  {
    private DroneTemplate _Drone;

    [DefaultValue("")]
    public string Drone_id = String.Empty;


    public DroneReward()
      : base()
    {
    }

    public DroneReward(RakshaRoot root)
      : base(root)
    {
    }

    [global::JsonFx.Json.JsonIgnore]
    public DroneTemplate Drone
    {
      get
      {
        // The lookup runs only when _IsPropertyDirty returns true for the cached drone and
        // Drone_id.
        if (this._IsPropertyDirty(this._Drone, this.Drone_id))
        {
          this._Drone = this.GetDb<GameConfig>().GetDroneDatabaseById(this.Drone_id);
        }
        return this._Drone;
      }
      set
      {
        this.Drone_id = (value == null) ? String.Empty : value.id;
        this._Drone = value;
      }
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
            this.Drone_id = _input.ReadString();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if (_key == 5)
      {
        // The flag routes ReadKey calls made inside ReadObject(this) to the switch above. It is
        // cleared again once the nested message has been read.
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
        // Base fields are written first, then this object as field 5. While the flag is set, a
        // re-entered Write emits only Drone_id.
        base.Write(_output);
        _rwself = true;
        _output.Write(5, this, true);
        _rwself = false;
        return;
      }

      // Written even when it is empty.
      _output.Write(1, this.Drone_id);
    }
  }
}
