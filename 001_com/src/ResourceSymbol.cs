using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>An amount of a resource, such as a price: the amount with thousands commas and the resource it is of.</summary>
public class ResourceSymbol : MonoBehaviour
{
    public Text Amount;

    /// <summary>Every caller passes 0 for the last two numbers, and nothing here shows them.</summary>
    public void Set(ResourceType type, int amount, int extraA, int extraB)
    {
        Amount.text = StringUtils.AddCommasToNumber(amount) + " " + type;
    }
}
