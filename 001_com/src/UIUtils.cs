using System.Globalization;
using UnityEngine;

/// <summary>
/// Loads resources by path (Resources keeps what it has loaded: the same path gives the same object).
/// A sprite can be loaded straight into an image.
/// </summary>
public static class ResourceCache
{
    public enum Scope
    {
        Scene,
        Permanent
    }

    public static T Load<T>(string path) where T : Object
    {
        return string.IsNullOrEmpty(path) ? null : Resources.Load<T>(path);
    }

    /// <summary>The scope says how long the sprite is kept; there is one scene here, so it lasts either way.</summary>
    public static void LoadSpriteIntoImage(string path, UnityEngine.UI.Image image, Scope scope = Scope.Scene)
    {
        if (image != null)
        {
            image.sprite = Load<Sprite>(path);
        }
    }
}

public static class GameObjectUtils
{
    /// <summary>The object's component of the type, added first when it has none.</summary>
    public static T AddMissingComponent<T>(this GameObject gameObject) where T : Component
    {
        var component = gameObject.GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }

    public static void SetActiveIfExists(this GameObject gameObject, bool active)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(active);
        }
    }

    public static void SetActiveIfExists(this Component component, bool active)
    {
        if (component != null)
        {
            component.gameObject.SetActive(active);
        }
    }

    /// <summary>Destroys every child of the object (at the end of the frame, as Destroy does).</summary>
    public static void DestroyChildren(this GameObject gameObject)
    {
        gameObject.transform.DestroyChildren();
    }

    public static void DestroyChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    public static void SetAllActive(bool active, GameObject[] gameObjects)
    {
        if (gameObjects == null)
        {
            return;
        }
        foreach (var gameObject in gameObjects)
        {
            SetActiveIfExists(gameObject, active);
        }
    }
}

public static class StringUtils
{
    /// <summary>The number with thousands separated by commas, e.g. 1234567 as "1,234,567".</summary>
    public static string AddCommasToNumber(long number)
    {
        return number.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string AddCommasToInt(int number)
    {
        return AddCommasToNumber(number);
    }
}
