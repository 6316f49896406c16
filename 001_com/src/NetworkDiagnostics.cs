/*
 * Debug overlay toggled on and off by ToggleUI, which either creates a persistent object carrying
 * this component or destroys the existing one. Each GUI pass draws a translucent black strip along
 * the bottom of the screen. The strip shows the network manager's state and whether the initial
 * sync is done. It then shows either the seconds until the next connection attempt or the host and
 * queue sizes.
 */
using System;
using UnityEngine;
using Network;

public class NetworkDiagnostics : MonoBehaviour {
	private static NetworkDiagnostics Instance;
	private GUIStyle BlackGUIStyle;

	/// <summary>
	/// A second call destroys the overlay created by the first.
	/// </summary>
	public static void ToggleUI() {
		if (Instance == null) {
			GameObject go = new GameObject("NetworkDiagnostics", typeof(NetworkDiagnostics));
			Instance = go.GetComponent<NetworkDiagnostics>();
			DontDestroyOnLoad(go);
		}
		else {
			Destroy(Instance.gameObject);
			Instance = null;
		}
	}

	void InitStyles() {
		// Built lazily inside OnGUI because GUI.skin is only usable during GUI calls.
		if( BlackGUIStyle == null ) {
			BlackGUIStyle = new GUIStyle( GUI.skin.box );
			BlackGUIStyle.normal.background = MakeTex( 2, 2, new Color( 0f, 0f, 0f, 0.5f ) );
		}
	}

	private Texture2D MakeTex( int width, int height, Color col ) {
		Color[] pix = new Color[width * height];
		for( int i = 0; i < pix.Length; ++i ) {
			pix[ i ] = col;
		}
		Texture2D result = new Texture2D( width, height );
		result.SetPixels( pix );
		result.Apply();
		return result;
	}
	
	void OnGUI() {
		InitStyles();

		var networkM = App.Instance.Network;
		if (networkM == null)
			return;

		int height = 100;
		int offset = 12;

		Rect rect = new Rect( 0, Screen.height - height, Screen.width, height );
		GUI.Box(rect, string.Empty, BlackGUIStyle);

		rect.x += 20;
		GUI.Label( rect, string.Format("State={0}", networkM.State.ToString()));
		rect.y += offset;
		GUI.Label( rect, string.Format("HaveDoneInitialSync={0}", networkM.HaveDoneInitialSync.ToString()));

		if (networkM.State == NetworkManager.NetworkState.NotConnected) {
			var nextConnectAttempt = networkM.LastConnectionAttemptTime.Add(networkM.MininumConnectionAttemptWait);
			// Negative once the wait has passed, e.g. a 5 s wait started 7 s ago shows -2.
			var waitFor = (nextConnectAttempt - DateTime.UtcNow).TotalSeconds;

			rect.y += offset;
			GUI.Label( rect, string.Format("Next connection attempt {0}s", waitFor));
		} else if (networkM.State == NetworkManager.NetworkState.Connected){
			rect.y += offset;
			GUI.Label(rect, string.Format("Connected to {0}", networkM.ConnectionProvider.Services.Config.NetConfig.host));
			rect.y += offset;
			GUI.Label(rect, string.Format("Requests to send {0}", networkM.NetworkRequests.Count));
			rect.y += offset;
			GUI.Label(rect, string.Format("Awaiting responses {0}", networkM.AwaitingResponses.Count));
		}
	}
}
