using System;
using com.torvinex.sharedlang;
using UnityEngine;

/// <summary>
/// Settings of this device, kept in PlayerPrefs: the language the game is shown in. Until one is
/// chosen it is the configured language named like the device's language, else the first one.
/// </summary>
public static class DeviceSettings
{
    private const string LanguageKey = "DeviceSettings.Language";

    public static event Action<string> LanguageChanged;

    public static string Language
    {
        get
        {
            var chosen = PlayerPrefs.GetString(LanguageKey, string.Empty);
            return string.IsNullOrEmpty(chosen) ? DeviceLanguage() : chosen;
        }
    }

    public static void SetLanguage(string language)
    {
        if (language == Language)
        {
            return;
        }
        PlayerPrefs.SetString(LanguageKey, language);
        if (LanguageChanged != null)
        {
            LanguageChanged(language);
        }
    }

    private static string DeviceLanguage()
    {
        var handler = LangConfigHandler.Instance;
        if (handler == null)
        {
            return null;
        }
        var device = Array.Find(handler.Data.languages, l => l != null && l.name == Application.systemLanguage.ToString());
        return device != null ? device.id : handler.DefaultLanguage;
    }
}
