/*
 * Wraps another IUniqueDevice and caches its id. The cinta value is stored in PlayerPrefs under a
 * key per environment, with the wrapped device as a fallback when that preference is empty.
 * Setting a value writes it to both PlayerPrefs and the wrapped device.
 */
using UnityEngine;

public class UniqueDevicePlayerPrefs : IUniqueDevice {
  private string _uniqueDeviceId;
  private string _cinta;
  private string _token;
  private IUniqueDevice _deviceImpl;
  public string environment = "DEFAULT";

  public UniqueDevicePlayerPrefs(IUniqueDevice deviceAccess){
    _deviceImpl = deviceAccess;
  }
  
  public string GetId () {
    if (_uniqueDeviceId == null) {
      _uniqueDeviceId = _deviceImpl.GetId();
    }
    return _uniqueDeviceId;
  }
  
  public string GetCinta() {
    return GetCinta(environment);
  }
  
  /// <summary>
  /// The first call fixes the cached value, and later calls return it whatever env they pass.
  /// </summary>
  public string GetCinta(string env) {
    if (_cinta == null) {
      _cinta = PlayerPrefs.GetString("prefs.CINTA." + env, string.Empty);
      if (string.IsNullOrEmpty(_cinta)) {
        _cinta = _deviceImpl.GetCinta(env);
      }
    }
    return _cinta;
  }
  
  public void SetCinta(string cinta) {
    SetCinta (cinta, environment);
  } 
  
  public void SetCinta(string cinta, string env) {
    // Null is stored as empty, so a later read by a new instance finds an empty preference and
    // asks the wrapped device instead.
    if (cinta == null) {
      cinta = string.Empty;
    }
    _cinta = cinta;
    PlayerPrefs.SetString("prefs.CINTA." + env, _cinta);
    _deviceImpl.SetCinta(_cinta, env);
  }
  
  public string GetAdvertisingId() {
    return _deviceImpl.GetAdvertisingId();
  }
  
  public bool GetAdvertisingTrackingEnabled() {
    return _deviceImpl.GetAdvertisingTrackingEnabled();
  }
}
