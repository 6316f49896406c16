/*
 * Links a deeplink id and a scheme reference to a chest reward stored by id. The reward property
 * resolves reward_id to a ChestTemplate through the GameConfig database and caches the result.
 * Only the three strings are serialized, and each one is left out when empty.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using System.ComponentModel;
  using raksha;

  public class DeeplinkReward : RakshaItem
  {
    private ChestTemplate _reward;

    [DefaultValue("")]
    public string id = String.Empty;

    [DefaultValue("")]
    public string schemeRef = String.Empty;

    [DefaultValue("")]
    public string reward_id = String.Empty;


    public DeeplinkReward()
      : base()
    {
    }

    public DeeplinkReward(RakshaRoot root)
      : base(root)
    {
    }

    [global::JsonFx.Json.JsonIgnore]
    public ChestTemplate reward
    {
      get
      {
        // The lookup runs only when _IsPropertyDirty returns true for the cached chest and
        // reward_id. Otherwise the cached ChestTemplate is returned as it is.
        if (this._IsPropertyDirty(this._reward, this.reward_id))
        {
          this._reward = this.GetDb<GameConfig>().GetChestDatabaseById(this.reward_id);
        }
        return this._reward;
      }
      set
      {
        // Assigning null clears the id to an empty string, which Write then omits.
        this.reward_id = (value == null) ? String.Empty : value.id;
        this._reward = value;
      }
    }

    /// <summary>
    /// Reads keys 1 to 3 into the string fields. The resolved reward itself is never read, only its
    /// id.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          this.id = _input.ReadString();
          break;
        case 2:
          this.schemeRef = _input.ReadString();
          break;
        case 3:
          this.reward_id = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!String.IsNullOrEmpty(this.id))
      {
        _output.Write(1, this.id);
      }
      if (!String.IsNullOrEmpty(this.schemeRef))
      {
        _output.Write(2, this.schemeRef);
      }
      if (!String.IsNullOrEmpty(this.reward_id))
      {
        _output.Write(3, this.reward_id);
      }
    }
  }
}
