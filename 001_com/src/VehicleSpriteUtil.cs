using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Colours a vehicle's or a weapon's sprite material (its two colour slots and brightness) from a colour template.</summary>
public static class VehicleSpriteUtil
{
    /// <summary>A vehicle wears its template's first colours; the profile keeps no other choice of colours.</summary>
    public static void SetupColours(Material material, VehicleTemplate template, VehicleProfileTO vehicle)
    {
        if (template.Colors.Length > 0)
        {
            SetupColours(material, template.Colors[0]);
        }
    }

    public static void SetupColours(Image image, ColorTemplate colours)
    {
        SetupColours(image.material, colours);
    }

    private static void SetupColours(Material material, ColorTemplate colours)
    {
        Color color;
        if (ColorUtility.TryParseHtmlString(colours.ColorA, out color))
        {
            material.SetColor("_ColorA", color);
        }
        if (ColorUtility.TryParseHtmlString(colours.ColorB, out color))
        {
            material.SetColor("_ColorB", color);
        }
        material.SetFloat("_Brightness", colours.Brightness);
    }
}
