using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The armour a vehicle wears over its body; its art is the prefab's, one sprite per section.</summary>
public class ArmorView : MonoBehaviour
{
    public ArmorSection[] ArmorSections;
}

/// <summary>
/// One section of a vehicle's armour: its sprite in the race (SpriteRenderer), its image in the
/// garage (SpriteUI), and its sprite for each armour tier.
/// </summary>
[Serializable]
public class ArmorSection
{
    public SpriteRenderer SpriteRenderer;
    public Image SpriteUI;
    public Sprite[] Levels;
}
