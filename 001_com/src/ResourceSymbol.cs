using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An amount of a resource, such as a price: the amount with thousands commas and the resource it is
/// of; or the amount of a resource the player holds, which follows its changes.
/// </summary>
public class ResourceSymbol : MonoBehaviour
{
    public Text Amount;

    private ResourceType trackedType = ResourceType.NA;

    public void SetTrackResource(ResourceType type)
    {
        trackedType = type;
        Set(type, App.Instance.Profile.Resources.Get(type), 0, 0);
        App.Instance.Profile.EventBus.AddListener<ResourceAddedEvent>(HandleResourceAdded, gameObject);
    }

    private void HandleResourceAdded(ResourceAddedEvent added)
    {
        if (added.type == trackedType)
        {
            Set(trackedType, App.Instance.Profile.Resources.Get(trackedType), 0, 0);
        }
    }

    /// <summary>Every caller passes 0 for the last two numbers, and nothing here shows them.</summary>
    public void Set(ResourceType type, int amount, int extraA, int extraB)
    {
        Amount.text = StringUtils.AddCommasToNumber(amount) + " " + type;
    }
}
