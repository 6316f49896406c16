/// <summary>
/// Error codes for the Unity side, numbered from 21001, above the 2000x shared codes.
/// </summary>
public static class UnityErrorCodes
{
    public const int NotCritical = 21001;
    public const int LightmapCanister = 21002;
    public const int LogFeatureUnsupported = 21003;
}
