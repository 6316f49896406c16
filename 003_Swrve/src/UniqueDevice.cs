using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Device identity, the per-environment player token and advertising identifiers, each read through
/// platform code on iOS and Android.
/// </summary>
public class UniqueDevice {
	
	private static string _uniqueDeviceId;
	private static string _cinta;
	private static string _token;

	#pragma warning disable 109
	/// <summary>
	/// Part of the token's storage key, so set it before the first GetCinta or SetCinta call; a
	/// token cached under one environment is returned unchanged after a switch.
	/// </summary>
	public static string environment = "DEFAULT";
	#pragma warning restore 109

	private static AndroidJavaObject javaCinta;

	[DllImport ("__Internal")]
	private static extern string _GetIdentityIOSNew ();

	[DllImport ("__Internal")]
	private static extern string _GetIdentityIOSOld();

	[DllImport ("__Internal")]
	private static extern string _GetCintaIOS(string env);
	

	[DllImport ("__Internal")]
	private static extern void _StoreCintaIOS(string cinta, string env);

    [DllImport ("__Internal")]
    private static extern string _GetAdvertiserId();

    [DllImport ("__Internal")]
    private static extern bool _GetAdvertisingTrackingEnabled();


	/// <summary>
	/// Gets a unique identifier for the current device.
	/// </summary>
	/// <value>The identifier.</value>
	public static string Id {
		get {
			// Cached for the process lifetime; the first read decides the value.
			if (_uniqueDeviceId == null) {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					// iOS reads the older identity call rather than _GetIdentityIOSNew, so the id
					// stays the same as earlier values.
					_uniqueDeviceId = _GetIdentityIOSOld ();
				} else {
					_uniqueDeviceId = SystemInfo.deviceUniqueIdentifier;
				}

			}
			return _uniqueDeviceId;
		}
	}

	public static AndroidJavaObject getJavaCinta(){
		// Created once and reused for every native token call.
		if (javaCinta == null) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			javaCinta = new AndroidJavaObject ("com.torvinexgames.android.cinta.Cinta", jo);
		}
		return javaCinta;
	}


	public static string GetCinta(){
		
		if (_cinta == null){
			// PlayerPrefs is read first; native storage is queried only when the stored value is
			// empty.
			_cinta = PlayerPrefs.GetString ("prefs.CINTA."+environment, string.Empty);
			
			// On platforms other than Android and iOS an empty stored value stays empty.
			if (string.IsNullOrEmpty(_cinta)){
				if (Application.platform == RuntimePlatform.Android){
					_cinta = getJavaCinta ().Call<string> ("getCinta");
				} else if (Application.platform == RuntimePlatform.IPhonePlayer){
					_cinta = _GetCintaIOS(environment);
				}
			}
		}
		
		return _cinta;
	}
	
	public static void SetCinta(string cinta){
		
		// Null is stored as an empty string, and the next GetCinta in a new process then falls
		// back to native storage.
		if (cinta == null){
			cinta = string.Empty;
		}
		
		_cinta = cinta;
		// Written to both PlayerPrefs and native storage so either source can restore the token.
		PlayerPrefs.SetString ("prefs.CINTA."+environment, _cinta);
		
		if (Application.platform == RuntimePlatform.Android){
			getJavaCinta ().Call ("setCinta", _cinta);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer){
			_StoreCintaIOS(_cinta, environment);
		}
	}

    /// <summary>
    /// Gets a unique identifier for this device safe for sharing with analytics and advertising services.
    /// </summary>
    /// <returns>On iOS it will be the adertising identifier, elsewhere the device unique identifier.</returns>
    public static string GetAdvertisingId()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetAdvertiserId();
        }
        else
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    /// <summary>
    /// Gets a value to determine if the advertising identifer="advertising tracking" has been enabled
    /// </summary>
    /// <returns>True if advertising tracking is enabled</returns>
    public static bool GetAdvertisingTrackingEnabled()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
               return _GetAdvertisingTrackingEnabled();
        }
        else
        {
            // Outside iOS no consent flag is read, so tracking always reports as enabled.
            return true;
        }
    }
}
