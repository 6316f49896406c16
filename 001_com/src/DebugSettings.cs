using UnityEngine;

/// <summary>Developer settings, from the resource "DebugSettings" (JSON): whether the cheat keys work.</summary>
public class DebugSettings
{
    public const string ResourcePath = "DebugSettings";

    public bool cheatKeys;

    /// <summary>The settings; with no resource, everything is off.</summary>
    public static DebugSettings Load()
    {
        var asset = Resources.Load<TextAsset>(ResourcePath);
        return asset == null ? new DebugSettings() : JsonFx.Json.JsonReader.Deserialize<DebugSettings>(asset.text);
    }
}
