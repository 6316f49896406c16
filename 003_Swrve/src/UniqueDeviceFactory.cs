/*
 * Picks the in-memory editor implementation in the Unity editor and on every platform except
 * Android, which gets the Java-backed one.
 */
using UnityEngine;

public class UniqueDeviceFactory {
  public UniqueDeviceFactory() {
  }
  
  public static IUniqueDevice GetDeviceImpl() {
    if(Application.isEditor) {
        return new UniqueDeviceEditor();
    }
    if ((Application.platform == RuntimePlatform.IPhonePlayer)) {
    } else if ((Application.platform == RuntimePlatform.Android)) {
      return new UniqueDeviceAndroid();
    }
    return new UniqueDeviceEditor();
  }
}
