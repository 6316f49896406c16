/// <summary>
/// Supplies device and app details through virtual methods that subclasses can override. By
/// default, screen DPI and system language come from Unity, the version is "1", sending is enabled,
/// and the language ID and region are "unknown".
/// </summary>
public class BaseApplicationAnalytics
{
    public BaseApplicationAnalytics()
    {
    }

    public virtual float GetScreenDpi()
    {
        return UnityEngine.Screen.dpi;
    }

    public virtual string GetAppVersion()
    {
        return "1";
    }

    public virtual bool ShouldSendAnalytics()
    {
        return true;
    }

    public virtual string GetLanguageID()
    {
        return "unknown";
    }

    public virtual string GetRegion()
    {
        return "unknown";
    }

    public virtual string GetLanguage()
    {
        return UnityEngine.Application.systemLanguage.ToString();
    }
}
