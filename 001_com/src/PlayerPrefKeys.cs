using UnityEngine;

/// <summary>Flags of this device kept in PlayerPrefs.</summary>
public static class PlayerPrefKeys
{
    private const string IsHackerKey = "IsHacker";

    /// <summary>Whether this device shows the tutorial's phases; on unless the device turned them off.</summary>
    public static bool TutorialValueCached
    {
        get { return PlayerPrefs.GetInt("TutorialValueCached", 1) != 0; }
    }

    /// <summary>The server has said the player is banned.</summary>
    public static bool IsHackerValue
    {
        get { return PlayerPrefs.GetInt(IsHackerKey, 0) != 0; }
        set { PlayerPrefs.SetInt(IsHackerKey, value ? 1 : 0); }
    }
}
