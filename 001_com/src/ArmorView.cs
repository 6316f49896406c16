using UnityEngine;

/// <summary>The armour a vehicle wears over its body; its art is the prefab's.</summary>
public class ArmorView : MonoBehaviour
{
}
