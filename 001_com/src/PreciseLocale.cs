using System.Globalization;

/// <summary>The device's locale.</summary>
public static class PreciseLocale
{
    /// <summary>The device's region as a two-letter code, e.g. "GB"; empty when the locale names none.</summary>
    public static string GetRegion()
    {
        try
        {
            return new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName;
        }
        catch (System.ArgumentException)
        {
            return string.Empty;
        }
    }
}
