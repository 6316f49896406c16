/*
 * Wraps PlayerPrefs so each key is stored separately per server environment; whatever Environment
 * holds at call time decides which stored value every get, set and delete touches.
 */
using UnityEngine;

/// <summary>PlayerPrefs kept apart per server environment, under "prefs.&lt;key&gt;.&lt;environment&gt;".</summary>
public static class EnvironmentPrefs
{
    public static string Environment = "DEFAULT";

    private static string KeyOf(string key)
    {
        // With Environment "DEFAULT", the key "token" is stored as "prefs.token.DEFAULT".
        return "prefs." + key + "." + Environment;
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(KeyOf(key), defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(KeyOf(key), value);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(KeyOf(key));
    }
}
