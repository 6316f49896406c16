/*
 * Bridges the analytics logger interface to a Swrve component, which Awake finds or creates and
 * keeps across scene loads. Nothing is sent until OnLoggedIn sets a nonempty user id: the first id
 * initialises the component with the stored settings, and later ones only replace its user id.
 * LogEvent turns parameter values into strings before sending, and ending a session or flushing
 * sends queued events and writes them to disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwrveLogger : MonoBehaviour, AnalyticsLogger
{
	private SwrveComponent swrveComponent;
	private SwrveLoggerSettings Settings;
	private string initilizedClide;
	private bool loggingEnabled = true;
	public AnalyticsStats Stats { get { return null; } }
	public bool Enabled {
		get { return loggingEnabled; }
		set {
			// Only a real change calls the component, so setting the same value twice does
			// nothing.
			if(loggingEnabled != value) {
				loggingEnabled = value;
				if(!loggingEnabled) {
					swrveComponent.PauseAutoSend();
				} else {
					swrveComponent.ResumeAutoSend();
				}
			}
		}
	}

	private void Awake()
	{
		// Only a newly created component has start-up initialisation turned off, which leaves
		// initialisation to OnLoggedIn.
		swrveComponent = (SwrveComponent)FindObjectOfType(typeof(SwrveComponent));
		if(swrveComponent == null)
		{
			GameObject go = new GameObject("Swrve");
			swrveComponent = go.AddComponent<SwrveComponent>();
			swrveComponent.InitialiseOnStart = false;
			swrveComponent.AutomaticallySendMacAddressMD5 = false;
			Logger.LogCh("Analytics", "Swrve; Awake, waiting for login.");
 		}
		DontDestroyOnLoad(swrveComponent.gameObject);
	}

	public void Init(AnalyticsLoggerSettings settings)
	{
		// The cast gives null for any other settings type, and OnLoggedIn reads AppId and ApiKey
		// from it.
		Settings = settings as SwrveLoggerSettings;
	}

	public void LogEvent(string eventName, Dictionary<string, object> parameters)
	{
		// You can't call functions on Swrve until its fully init'ed
		if(!Enabled || !HaveLoggedIn())
		{
			return;
		}

		var compatable = new Dictionary<string, string>();
		foreach(var kvp in parameters)
		{
			// Null values are dropped, and all others are sent as their ToString text.
			if(kvp.Value == null)
				continue;

			compatable.Add(kvp.Key, kvp.Value.ToString());
		}

		// Such events update user properties and are still logged as named events below.
		if(eventName.StartsWith("UserPropChange"))
		{
			swrveComponent.UserUpdate(compatable);
		}

		swrveComponent.NamedEvent(eventName, compatable);
	}

	private bool HaveLoggedIn()
	{
		return !string.IsNullOrEmpty(initilizedClide);
	}

	public void OnLoggedIn(string clide, string appVersion)
	{
		if(!string.IsNullOrEmpty(clide) && initilizedClide != clide)
		{
			// Example: logging in with "a" initialises the component, a later "b" only sets
			// UserId, and repeating "b" changes nothing.
			bool firstTime = initilizedClide == null;
			initilizedClide = clide;
			// If this is the first time calling on login, then 
			// then we call init
			if(firstTime)
			{
				// Intialize Swrve
				
				Swrve.SwrveAppStore store = Swrve.SwrveAppStore.AppleAppStore;
				// Every platform other than Android uses the Apple store.
				if(Application.platform == RuntimePlatform.Android)
				   store = Swrve.SwrveAppStore.GooglePlay;
				
				swrveComponent.AppVersion = appVersion;
				swrveComponent.Init(Settings.AppId, Settings.ApiKey, initilizedClide, store);
				Logger.LogCh("Analytics", "Init Swrve; GameID:" + swrveComponent.GameId 
					+ ", userId: " + initilizedClide );
			}
			else
			{
				// Change the ID
				swrveComponent.UserId = initilizedClide;
			}
		}
	}

	// For swrve, the default behaviour is to send events as they 
	// occur. 
	public void StartSession()
	{
		Logger.DebugCh("Analytics", "Swrve Starting Session");
		swrveComponent.SessionStart();
	}
	
	public void EndSession()
	{
		Logger.DebugCh("Analytics", "Swrve Ending Session");
		swrveComponent.SessionEnd();
		SendEvents();
	}

	public void SendEvents()
	{
		// You can't call functions on Swrve until its fully init'ed
		if(HaveLoggedIn())
		{
			Logger.DebugCh("Analytics", "Sending Swrve Events");
			swrveComponent.SendQueuedEvents();
			swrveComponent.FlushToDisk(false);
		}
	}

	public void Flush()
	{
		SendEvents();
	}

	public string LogChannel { get { return "Analytics/Swrve"; } }

	public void Purge() { throw new NotImplementedException("Swrve cant purge"); }
}
