using UnityEngine;
using UnityEngine.UI;

/// <summary>A badge on a menu button: shown when there is something to do there, with how many.</summary>
public class RoosterSymbol : MonoBehaviour
{
    public GameObject Badge;
    public Text Count;

    /// <summary>Shows the badge when active; a count of 0 shows no number.</summary>
    public void Setup(bool active, int count)
    {
        if (Badge != null) Badge.SetActive(active);
        if (Count != null) Count.text = active && count > 0 ? count.ToString() : string.Empty;
    }
}
