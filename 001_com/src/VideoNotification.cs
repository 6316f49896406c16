using System;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The banner offering a video ad on the main menu, with the time the offer has left.</summary>
public class VideoNotification : MonoBehaviour
{
    public GameObject Banner;
    public Text Timer;

    private VideoEntryTO entry;

    public void Set(VideoEntryTO videoEntry, int index)
    {
        entry = videoEntry;
        SetActive(false);
    }

    /// <summary>The time the offer has left as h:mm:ss, or null once it has run out.</summary>
    public string GetTimeRemaining()
    {
        if (entry == null)
        {
            return null;
        }
        var left = PlayerAds.EndTime(entry) - ServerTime.Now;
        return left > TimeSpan.Zero ? string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds) : null;
    }

    public void SetTimer(string timeRemaining)
    {
        if (Timer != null) Timer.text = timeRemaining;
    }

    public void SetActive(bool active)
    {
        if (Banner != null) Banner.SetActive(active);
    }
}
