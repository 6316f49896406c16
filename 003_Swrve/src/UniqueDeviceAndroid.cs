/*
 * Android implementation that returns Unity's device identifier for both ids and reads or writes
 * the cinta value through a Java object built on the current Unity activity.
 */
using UnityEngine;

public class UniqueDeviceAndroid : IUniqueDevice {
  private string _uniqueDeviceId;
  private AndroidJavaObject javaCinta;
  
  public UniqueDeviceAndroid() {
  }
  
  public string GetId() {
    return UnityEngine.SystemInfo.deviceUniqueIdentifier;
  }

  public string GetAdvertisingId() {
    return UnityEngine.SystemInfo.deviceUniqueIdentifier;
  }
  
  public bool GetAdvertisingTrackingEnabled() {
    return true;
  }
  
  public string GetCinta(string environment) {
    return getJavaCinta().Call<string>("getCinta");
  }
  
  public void SetCinta(string cinta, string environment) {
    getJavaCinta().Call("setCinta", cinta);
  }
  
  /// <summary>
  /// Creates the Java object on first use and reuses it afterwards, so the activity lookup happens
  /// once per instance.
  /// </summary>
  private AndroidJavaObject getJavaCinta()
  {
    if (javaCinta == null) {
      var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      var currentActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
      javaCinta = new AndroidJavaObject("com.torvinexgames.android.cinta.Cinta", currentActivity);
    }
    return javaCinta;
  }
}
