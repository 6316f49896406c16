/*
 * Sends analytics events to Amazon Mobile Analytics through the AWS SDK's MobileAnalyticsManager,
 * using Cognito credentials built from AWSMobileAnalyticsLoggerSettings. Init must run before
 * anything is recorded, because LogEvent, StartSession and EndSession do nothing until it sets the
 * manager. Each event's parameters become string attributes on a CustomEvent.
 */
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using UnityEngine;

public class AWSMobileAnalyticsLogger : MonoBehaviour, AnalyticsLogger
{
	private MobileAnalyticsManager analyticsManager;

    /// <summary>
    /// Only LogEvent checks this flag, so session calls still reach the manager while logging is
    /// off.
    /// </summary>
    private bool loggingEnabled = true;
    public bool Enabled 
    {
        get { return this.loggingEnabled; } 
        set { this.loggingEnabled = value; }
    }

    public void Start()
	{	UnityInitializer.AttachToGameObject(this.gameObject);
	}
	
    /// <summary>
    /// Every parameter value is turned into a string with ToString, so values must be non-null.
    /// </summary>
    private static CustomEvent CreateEvent(string eventName, Dictionary<string, object> parameters)
    {
        var customEvent = new CustomEvent(eventName);
		foreach (KeyValuePair<string, object> kvp in parameters) { customEvent.AddAttribute(kvp.Key, kvp.Value.ToString()); }
        return customEvent;
    }

    /// <summary>
    /// Expects an AWSMobileAnalyticsLoggerSettings, since any other type makes the cast give null.
    /// The same RegionEndpoint is used for both the Cognito credentials and the manager.
    /// </summary>
    public void Init(AnalyticsLoggerSettings settings)
    {	AWSMobileAnalyticsLoggerSettings awsMobileAnalyticsLoggerSettings = settings as AWSMobileAnalyticsLoggerSettings;
        
		CognitoAWSCredentials credentials = new CognitoAWSCredentials(awsMobileAnalyticsLoggerSettings.IdentityPoolId, awsMobileAnalyticsLoggerSettings.RegionEndpoint);
        
        analyticsManager = MobileAnalyticsManager.GetOrCreateInstance(awsMobileAnalyticsLoggerSettings.AppId, credentials, awsMobileAnalyticsLoggerSettings.RegionEndpoint);
    }

    public void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        if(!this.Enabled)
            return;

        if (analyticsManager != null)
        {
            var cust = CreateEvent(eventName, parameters);
            if (cust != null) { analyticsManager.RecordEvent(cust); }
        }
    }

    public void OnLoggedIn(string clide, string appVersion) { /* NOOP */ }

    public void SendEvents() { /* NOOP */ }

    public void Flush() { /* NOOP */ }

    public AnalyticsStats Stats { get { return null; } }

    public string LogChannel { get { return "Analytics/AWSMobile"; } }
    
    /// <summary>
    /// Starting and ending a session map to resuming and pausing the manager's session.
    /// </summary>
    public void StartSession()
    {   if (analyticsManager != null) { analyticsManager.ResumeSession(); }
    }
    
    public void EndSession()
    {   if (analyticsManager != null) { analyticsManager.PauseSession(); }
    }
    
    public void Purge() { throw new System.NotImplementedException("cant purge"); }
}

public class AWSMobileAnalyticsLoggerSettings : AnalyticsLoggerSettings
{
    public string AppId = string.Empty;
    public RegionEndpoint RegionEndpoint;
    public string IdentityPoolId = string.Empty;
}
