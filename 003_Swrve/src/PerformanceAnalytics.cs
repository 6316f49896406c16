/*
 * Gathers client performance figures and reports them as analytics events through
 * Analytics.TrackEvent: app startup time, per-frame FPS statistics and buckets, per-id scene
 * transition durations and, on Android, battery level and temperature. A subclass supplies the
 * shared fields added to every event through AddCommonParameters. StartSession must run before
 * Tick, since it allocates the bucket array and resets the min, max and running sum. Tick then
 * runs once per frame, and EndSessionAndReport turns the gathered sums into reports. Transition
 * samples and their reported flags are never cleared, so each transition id is reported at most
 * once for its first duration and once for its average.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PerformanceAnalytics
{	private const int NumTranstionSamples = 2;
    
    Dictionary<string,SceneTransitionSample> SceneTransitionSamples = new Dictionary<string, SceneTransitionSample>();

    int NumSamplesRecorded;
	float MinFps;
	float MaxFps;
	/// <summary>
	/// Holds the running sum of per-frame FPS between StartSession and EndSessionAndReport, not a
	/// mean.
	/// </summary>
	float AverageFps;

	private const int FPS_UNDER_10 = 0;
	private const int FPS_10_15 = 1;
	private const int FPS_15_20 = 2;
	private const int FPS_20_25 = 3;
	private const int FPS_25_30 = 4;
	private const int FPS_30_35 = 5;
	private const int FPS_35_40 = 6;
	private const int FPS_40_45 = 7;
	private const int FPS_45_50 = 8;
	private const int FPS_50_55 = 9;
	private const int FPS_55_60 = 10;
	private const int FPS_OVER_60 = 11;
	private const int NUM_FPS_BUCKETS = 12;

	/// <summary>
	/// Frame counts per FPS range, indexed by the constants above; null until StartSession.
	/// </summary>
	float[] FpsBuckets;
    
    float AppStartupTime;
    bool HaveReportedStartupTime;

    float SceneTransitionStartTime;
    
	float InitialBatteryLevel;
	float InitialTemperature;
    
    protected PerformanceAnalytics() { }
    
    public void AppStartupComplete()
    {	AppStartupTime = Time.time;
    }

    /// <summary>
    /// Sends at most once per instance, and reports a duration of 0 if AppStartupComplete was never
    /// called. AppStartupTime is Unity's Time.time, seconds since the game started.
    /// </summary>
    public void SendAppStartupEvent()
    {	if(HaveReportedStartupTime) return;
        HaveReportedStartupTime = true;
        
    	Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Common parameters go in first, so the event-specific keys written after them win on a
        // clash.
        AddCommonParameters(parameters);
    	parameters["attributes:startup_duration"] = AppStartupTime.ToString();
        Analytics.TrackEvent("performance_startup", parameters);
    }

    public abstract void AddCommonParameters(Dictionary<string, object> parameters);

	private class SceneTransitionSample
	{	public string Name;
        public float FirstDuration;
        public int SamplesCount;
        public float TotalDuration;
        public bool HaveReportedFirstTime = false;
        public bool HaveReportedAverage = false;
    }

    /// <summary>
    /// The id is not stored and one start time is shared, so the next completion measures from the
    /// latest start whichever id it names.
    /// </summary>
    public void StartSceneTransition(string transitionId)
    {	SceneTransitionStartTime = Time.time;
    }

    public void CompleteSceneTransition(string transitionId)
    {	if(!SceneTransitionSamples.ContainsKey(transitionId))
        {	SceneTransitionSamples[transitionId] = new SceneTransitionSample();
            SceneTransitionSamples[transitionId].Name = transitionId;
        }

        SceneTransitionSample s = SceneTransitionSamples[transitionId];
        // The first completion fills FirstDuration, the next NumTranstionSamples completions add
        // to TotalDuration, and any more are ignored. Example: durations 3.0, 1.0, 1.5, 2.0 give
        // FirstDuration 3.0, TotalDuration 2.5 and SamplesCount 2, and the 2.0 is dropped. A first
        // duration of exactly 0 leaves FirstDuration unset, so the next completion fills it
        // instead.
        if(s.SamplesCount >= NumTranstionSamples) return;
        else if(s.FirstDuration == 0.0f) s.FirstDuration = Time.time - SceneTransitionStartTime;
        else
        {   s.SamplesCount++;
            s.TotalDuration += Time.time - SceneTransitionStartTime;
        }
    }

    public virtual void StartSession()
    {
        NumSamplesRecorded = 0;
        // The first Tick below 99999 fps replaces this minimum, and any positive rate replaces the
        // maximum.
        MinFps = 99999.0f;
        MaxFps = 0.0f;
        AverageFps = 0.0f;
        
        FpsBuckets = new float[NUM_FPS_BUCKETS];

		if(Application.platform == RuntimePlatform.Android)
		{	GetDeviceSensorReadings(out InitialBatteryLevel, out InitialTemperature);
		}
    }
    
    /// <summary>
    /// Divides the running sum by the sample count; with no Tick since StartSession this is 0/0 and
    /// gives NaN.
    /// </summary>
    public float GetCurrentAvgFps()
    {	return AverageFps / (float) NumSamplesRecorded;
    }

    public void EndSessionAndReport()
    {
        // Turns the running sum into the mean in place; zero samples give NaN here and in every
        // bucket fraction below.
        AverageFps /= (float) NumSamplesRecorded;
        
        Dictionary<string, object> avgPerfParameters = new Dictionary<string, object>();
        AddCommonParameters(avgPerfParameters);
        avgPerfParameters["attributes:num_samples"] = NumSamplesRecorded.ToString();
        avgPerfParameters["attributes:min_fps"] = MinFps.ToString();
        avgPerfParameters["attributes:max_fps"] = MaxFps.ToString();
        avgPerfParameters["attributes:average_fps"] = AverageFps.ToString();
        
		// Compares the readings taken at StartSession with fresh ones, and deltas are final minus
		// initial, so a draining battery gives a negative battery_delta.
		if(Application.platform == RuntimePlatform.Android)
		{	float finalBatteryPercent, finalTemperature;
			GetDeviceSensorReadings(out finalBatteryPercent, out finalTemperature);
			avgPerfParameters["attributes:initial_battery"] = InitialBatteryLevel.ToString();
			avgPerfParameters["attributes:final_battery"] = finalBatteryPercent.ToString();
			avgPerfParameters["attributes:battery_delta"] = (finalBatteryPercent - InitialBatteryLevel).ToString();
			avgPerfParameters["attributes:initial_temperature"] = InitialTemperature.ToString();
			avgPerfParameters["attributes:final_temperature"] = finalTemperature.ToString();
			avgPerfParameters["attributes:temperature_delta"] = (finalTemperature - InitialTemperature).ToString();
		}
        
        Analytics.TrackEvent("performance", avgPerfParameters);

        // report on scene transition timings now
        foreach(SceneTransitionSample sample in SceneTransitionSamples.Values)
        {	if(!sample.HaveReportedFirstTime)
            {	sample.HaveReportedFirstTime = true;

            	// Sent once per id, in the first report after its first completion, because the
            	// flag is set before sending.
            	Dictionary<string, object> loadingTransitionParams = new Dictionary<string, object>();
                AddCommonParameters(loadingTransitionParams);
    	    	loadingTransitionParams["attributes:loading_transition_id"] = sample.Name;
    	    	loadingTransitionParams["attributes:loading_transition_first_duration"] = sample.FirstDuration.ToString();
                Analytics.TrackEvent("performance_loading", loadingTransitionParams);
            }

            // The average waits until NumTranstionSamples later completions are in, so a
            // TotalDuration of 2.5 over 2 samples reports 1.25.
            if(sample.SamplesCount >= NumTranstionSamples && !sample.HaveReportedAverage)
            {   sample.HaveReportedAverage = true;

                Dictionary<string, object> loadingTransitionParams = new Dictionary<string, object>();
                AddCommonParameters(loadingTransitionParams);
                loadingTransitionParams["attributes:loading_transition_id"] = sample.Name;
                loadingTransitionParams["attributes:loading_transition_average_duration"] = ((float)(sample.TotalDuration/(double)sample.SamplesCount)).ToString();
                Analytics.TrackEvent("performance_loading", loadingTransitionParams);
            }
        }

        Dictionary<string, object> fpsBucketParameters = new Dictionary<string, object>();
        AddCommonParameters(fpsBucketParameters);
        // Each bucket is reported as the fraction of sampled frames in its range, so the twelve
        // values sum to 1; for example, 30 of 600 frames gives 0.05.
        fpsBucketParameters["attributes:fps_bucket_00_10"] = (FpsBuckets[FPS_UNDER_10] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_10_15"] = (FpsBuckets[FPS_10_15] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_15_20"] = (FpsBuckets[FPS_15_20] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_20_25"] = (FpsBuckets[FPS_20_25] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_25_30"] = (FpsBuckets[FPS_25_30] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_30_35"] = (FpsBuckets[FPS_30_35] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_35_40"] = (FpsBuckets[FPS_35_40] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_40_45"] = (FpsBuckets[FPS_40_45] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_45_50"] = (FpsBuckets[FPS_45_50] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_50_55"] = (FpsBuckets[FPS_50_55] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_55_60"] = (FpsBuckets[FPS_55_60] / (float) NumSamplesRecorded).ToString();
		fpsBucketParameters["attributes:fps_bucket_60_plus"] = (FpsBuckets[FPS_OVER_60] / (float) NumSamplesRecorded).ToString();
        Analytics.TrackEvent("performance_fps_buckets", fpsBucketParameters);
    }

	/// <summary>
	/// Frame rate comes from unscaled delta time, so Time.timeScale does not affect it; a delta of
	/// 0.02 s gives 50.
	/// </summary>
	public void Tick()
	{	float fps = 1.0f / Time.unscaledDeltaTime;
        
        if(fps < MinFps) MinFps = fps;
		if(fps > MaxFps) MaxFps = fps;
		AverageFps += fps;
		
		// Upper bounds are inclusive, so exactly 50 fps goes to the 45-50 bucket and 50.1 to the
		// 50-55 bucket.
		if(fps <= 10.0f) FpsBuckets[FPS_UNDER_10]++;
		else if(fps <= 15.0f) FpsBuckets[FPS_10_15]++;
		else if(fps <= 20.0f) FpsBuckets[FPS_15_20]++;
		else if(fps <= 25.0f) FpsBuckets[FPS_20_25]++;
		else if(fps <= 30.0f) FpsBuckets[FPS_25_30]++;
		else if(fps <= 35.0f) FpsBuckets[FPS_30_35]++;
		else if(fps <= 40.0f) FpsBuckets[FPS_35_40]++;
		else if(fps <= 45.0f) FpsBuckets[FPS_40_45]++;
		else if(fps <= 50.0f) FpsBuckets[FPS_45_50]++;
		else if(fps <= 55.0f) FpsBuckets[FPS_50_55]++;
		else if(fps <= 60.0f) FpsBuckets[FPS_55_60]++;
		else FpsBuckets[FPS_OVER_60]++;

        NumSamplesRecorded++;
	}
	
	
	/// <summary>
	/// Reads the sticky Android BATTERY_CHANGED broadcast, which registerReceiver returns when
	/// given a null receiver. Both outputs stay 0 if an extra is missing or if any step throws,
	/// since every exception is swallowed.
	/// </summary>
	public static void GetDeviceSensorReadings(out float batteryLevel, out float temperature)
	{	batteryLevel = 0.0f;
		temperature = 0.0f;
		
		try
		{
			using(AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				if(actClass != null)
				{
					using(AndroidJavaObject currentActivity = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						if(currentActivity != null)
						{
							using(AndroidJavaObject intentFilter = new AndroidJavaObject("android.content.IntentFilter", new object[]{"android.intent.action.BATTERY_CHANGED"}))
							{
								using(AndroidJavaObject batteryIntent = currentActivity.Call<AndroidJavaObject>("registerReceiver", null, intentFilter))
								{
									int level = batteryIntent.Call<int>("getIntExtra", "level", -1);
									int scale = batteryIntent.Call<int>("getIntExtra", "scale", -1);
									
									// The percentage is level over scale, so a level of 45 on a
									// scale of 50 gives 90.
									if(level != -1 && scale != -1)
									{	batteryLevel = (float)level / (float)scale * 100.0f;
									}
									
									int temperatureInt = batteryIntent.Call<int>("getIntExtra", "temperature", -1);
									
									// The extra is in tenths of a degree Celsius, so 312 becomes
									// 31.2.
									if(temperatureInt != -1)
									{	temperature = temperatureInt / 10.0f;
									}
								}
							}
						}
					}
				}
			}
		}
		catch
		{
		}
	}
}
