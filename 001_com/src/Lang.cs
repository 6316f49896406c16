using System.Collections.Generic;
using com.torvinex.sharedlang;

/// <summary>
/// The game's translation calls, over SALang and the loaded language config: a text by its id in
/// the current language, with a fallback and [key] placeholders.
/// </summary>
public static class Lang
{
    public static string CurrentLanguage
    {
        get { return DeviceSettings.Language; }
    }

    public static string Tran(string id, string fallback = null)
    {
        return SALang.Tran(id, fallback);
    }

    public static string Tran(string id, Dictionary<string, string> replacements, string fallback = null)
    {
        return SALang.Tran(id, replacements, fallback);
    }

    /// <summary>The text with one placeholder, e.g. ("number-points", "Number", "20", "[Number]pts").</summary>
    public static string Tran(string id, string key, string value, string fallback)
    {
        return Tran(id, new Dictionary<string, string> { { key, value } }, fallback);
    }

    /// <summary>Puts the text of the id in the label, when there is a label.</summary>
    public static void SetTran(UnityEngine.UI.Text text, string id, string fallback = null)
    {
        if (text != null)
        {
            text.text = Tran(id, fallback);
        }
    }

    /// <summary>Puts the text of the id with one placeholder in the label, when there is a label.</summary>
    public static void SetTran(UnityEngine.UI.Text text, string id, string key, string value, string fallback)
    {
        if (text != null)
        {
            text.text = Tran(id, key, value, fallback);
        }
    }

    /// <summary>Whether the translation has a text in the current language.</summary>
    public static bool HasTran(Translation translation)
    {
        return translation != null && translation.GetText(CurrentLanguage) != null;
    }

    public static bool IsEnabled(Language language)
    {
        return language != null && language.enabled;
    }
}
