using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The servers to log in to and how the game starts, from the resource "LoginSettings" (JSON): the
/// start mode, the default environment and a server per environment.
/// </summary>
public class LoginSettings : IEnvLogins
{
    public const string ResourcePath = "LoginSettings";

    public LoginStartMode startMode = LoginStartMode.Online;
    public string defaultEnvironment;
    public Dictionary<string, LoginConfig> environments = new Dictionary<string, LoginConfig>();

    public static LoginSettings Load()
    {
        var asset = Resources.Load<TextAsset>(ResourcePath);
        if (asset == null)
        {
            throw new System.IO.FileNotFoundException("The login settings resource is missing", ResourcePath);
        }
        return JsonFx.Json.JsonReader.Deserialize<LoginSettings>(asset.text);
    }

    public LoginStartMode StartMode
    {
        get { return startMode; }
        set { startMode = value; }
    }

    /// <summary>A copy of the default environment's server, so a login may change it.</summary>
    public LoginConfig DefaultLogin
    {
        get
        {
            var config = environments[defaultEnvironment].Copy();
            config.environment = defaultEnvironment;
            return config;
        }
    }

    public Dictionary<string, LoginConfig> EnvironmentLogins
    {
        get { return environments; }
    }
}
