/*
 * Holds numeric and string settings for video ad prompts and serialises them with the same raksha
 * key scheme as the vehicle records. ReadKey stores keys 1 to 9 into fields and skips anything
 * else. Write emits a field only when it differs from its initial value, so MaxPrompts is written
 * only when it is not 5, and the four MinMax cooldowns only when they are set.
 */
namespace com.torvinex.pangolin.config {
  public class VideoAdConstants : raksha.RakshaItem {
    /// <summary>
    /// Initialised to 5, so a stream without key 1 still yields 5. For the same reason, Write omits
    /// key 1 when the value is exactly 5.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(5)]
    public int MaxPrompts = 5;
    /// <summary>
    /// The four MinMax cooldowns stay null until their key is read, so code that uses them has to
    /// handle null.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(null)]
    public MinMax AfterFirstRaceCooldown;
    [System.ComponentModel.DefaultValueAttribute(null)]
    public MinMax OnMainMenuCooldown;
    [System.ComponentModel.DefaultValueAttribute(null)]
    public MinMax OnRaceResultsCooldown;
    [System.ComponentModel.DefaultValueAttribute(null)]
    public MinMax OnInterstitialCooldown;
    /// <summary>
    /// The two request-timing floats default to 0 and are written only when they are non-zero.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(0F)]
    public float Fyber_SecondsBeforeFirstRequest;
    [System.ComponentModel.DefaultValueAttribute(0F)]
    public float Fyber_MinSecondsBetweenRequests;
    /// <summary>
    /// Zone names start empty. Write treats null and empty alike and omits both.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute("")]
    public string UnityAdsRewardedVideoZoneName = string.Empty;
    [System.ComponentModel.DefaultValueAttribute("")]
    public string UnityAdsInterstitialZoneName = string.Empty;
    public VideoAdConstants() {
    }
    public VideoAdConstants(raksha.RakshaRoot root) : 
            base(root) {
    }
    protected override void ReadKey(int _key, raksha.ProtoInput _input) {
      switch (_key) {
        case 1:
          this.MaxPrompts = _input.ReadInt();
          break;
        case 2:
          // Each cooldown is read as its own MinMax sub-object through ReadObject.
          this.AfterFirstRaceCooldown = ((MinMax)(_input.ReadObject(typeof(MinMax))));
          break;
        case 3:
          this.OnMainMenuCooldown = ((MinMax)(_input.ReadObject(typeof(MinMax))));
          break;
        case 4:
          this.OnRaceResultsCooldown = ((MinMax)(_input.ReadObject(typeof(MinMax))));
          break;
        case 5:
          this.OnInterstitialCooldown = ((MinMax)(_input.ReadObject(typeof(MinMax))));
          break;
        case 6:
          this.Fyber_SecondsBeforeFirstRequest = _input.ReadFloat();
          break;
        case 7:
          this.Fyber_MinSecondsBetweenRequests = _input.ReadFloat();
          break;
        case 8:
          this.UnityAdsRewardedVideoZoneName = _input.ReadString();
          break;
        case 9:
          this.UnityAdsInterstitialZoneName = _input.ReadString();
          break;
        // Keys outside 1 to 9 land here and are skipped.
        default:
          _input.Skip();
          break;
      }
    }
    public override void Write(raksha.ProtoOutput _output) {
      if ((5 != this.MaxPrompts)) {
        _output.Write(1, this.MaxPrompts);
      }
      if ((null != this.AfterFirstRaceCooldown)) {
        // Cooldowns use the same sub-object write, with the trailing true argument, as the
        // vehicle's nested records.
        _output.Write(2, ((raksha.ProtoItem)(this.AfterFirstRaceCooldown)), true);
      }
      if ((null != this.OnMainMenuCooldown)) {
        _output.Write(3, ((raksha.ProtoItem)(this.OnMainMenuCooldown)), true);
      }
      if ((null != this.OnRaceResultsCooldown)) {
        _output.Write(4, ((raksha.ProtoItem)(this.OnRaceResultsCooldown)), true);
      }
      if ((null != this.OnInterstitialCooldown)) {
        _output.Write(5, ((raksha.ProtoItem)(this.OnInterstitialCooldown)), true);
      }
      if ((0F != this.Fyber_SecondsBeforeFirstRequest)) {
        _output.Write(6, this.Fyber_SecondsBeforeFirstRequest);
      }
      if ((0F != this.Fyber_MinSecondsBetweenRequests)) {
        _output.Write(7, this.Fyber_MinSecondsBetweenRequests);
      }
      if ((false == string.IsNullOrEmpty(this.UnityAdsRewardedVideoZoneName))) {
        _output.Write(8, this.UnityAdsRewardedVideoZoneName);
      }
      if ((false == string.IsNullOrEmpty(this.UnityAdsInterstitialZoneName))) {
        _output.Write(9, this.UnityAdsInterstitialZoneName);
      }
    }
  }
}
