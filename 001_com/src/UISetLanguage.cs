/*
 * A language choice button. It hides itself unless its language id has a config that Lang reports
 * as enabled, switches the device language when used, and each frame eases its scale towards 1.3
 * while its language is current, otherwise towards 1.
 */
using UnityEngine;
using com.torvinex.sharedlang;
using DG.Tweening;

public class UISetLanguage : MonoBehaviour 
{
    public string Language = "en";

    private void Awake()
    {
        var langConfig = LangConfigHandler.Instance.Data.GetLanguageById(Language);
        bool enabled = langConfig != null && Lang.IsEnabled(langConfig);
        gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Does nothing when the language is already current, so repeated taps do not resend user
    /// properties.
    /// </summary>
    public void SetLanguage()
    {
        if (DeviceSettings.Language != Language)
        {
            DeviceSettings.SetLanguage(Language);
            PangolinAnalytics.TrackUserProperties();
        }
    }

    /// <summary>
    /// Carries the SmoothDamp velocity between frames; the 0.08 smoothing time sets how fast the
    /// scale settles.
    /// </summary>
    private Vector3 ScaleVelocity;
    public void Update()
    {
        // Smoothly animate the size of the bubble
        transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.one * (DeviceSettings.Language != Language ? 1f : 1.3f), ref ScaleVelocity, 0.08f);
    }
}
