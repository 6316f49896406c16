// Stand-in for more of Unity's engine types, state only: RectTransform (the transform of UI objects),
// CanvasGroup, ParticleSystem, Camera (its orthographic size), Renderer and SpriteRenderer (an enabled
// flag, a sprite, a colour, and the sprite's bounds in the world), assets (Sprite, Texture, Material) as
// blank objects (a sprite is blank art of unit size), Gradient, and the attributes the game puts on its
// components.
// Left out: rendering and everything drawn; sorting layers; rotation in a renderer's bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] Types;

        public RequireComponent(Type type)
        {
            Types = new[] { type };
        }

        public RequireComponent(Type type, Type type2)
        {
            Types = new[] { type, type2 };
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    /// <summary>The transform of a UI object: its rectangle's size and its place relative to its anchors.</summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 sizeDeltaValue;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDeltaValue.x / 2f, -sizeDeltaValue.y / 2f, sizeDeltaValue.x, sizeDeltaValue.y); }
        }

        /// <summary>The rectangle's corners in the world, from bottom left clockwise.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float alphaValue = 1f;
        [SerializeField] private bool interactableValue = true;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return interactableValue; }
            set { interactableValue = value; }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    /// <summary>A sprite here is blank art of unit size.</summary>
    public class Sprite : Object
    {
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        [SerializeField] private Material sharedMaterialValue = new Material(null);
        private Material instanceMaterial;

        /// <summary>The material renderers share.</summary>
        public Material sharedMaterial
        {
            get { return sharedMaterialValue; }
            set { sharedMaterialValue = value; }
        }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get { return instanceMaterial ?? (instanceMaterial = new Material(sharedMaterialValue)); }
            set { instanceMaterial = value; }
        }
    }

    /// <summary>Draws nothing; its sprite starts as blank unit art, standing for the prefab's.</summary>
    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite spriteValue = new Sprite();
        [SerializeField] private Color colorValue = Color.white;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        /// <summary>The sprite's bounds in the world, scaled by the transform (rotation is ignored).</summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                var scale = t.lossyScale;
                if (spriteValue == null) return new Bounds(t.position, Vector3.zero);
                var local = spriteValue.bounds;
                var size = Vector3.Scale(local.size, scale);
                return new Bounds(t.position + Vector3.Scale(local.center, scale), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }
    }

    /// <summary>A camera's settings only (nothing is drawn): its orthographic size.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float orthographicSizeValue = 5f;

        public float orthographicSize
        {
            get { return orthographicSizeValue; }
            set { orthographicSizeValue = value; }
        }
    }

    public class Texture : Object
    {
    }

    /// <summary>A texture's pixels, kept; nothing is uploaded or drawn.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels = new Color[0];

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            pixels = (Color[])colors.Clone();
        }

        public void Apply()
        {
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>A copy of the source with its shader properties.</summary>
        public Material(Material source)
        {
            name = source != null ? source.name : string.Empty;
            if (source != null) properties = new Dictionary<string, object>(source.properties);
        }

        public void SetColor(string property, Color value)
        {
            properties[property] = value;
        }

        public void SetFloat(string property, float value)
        {
            properties[property] = value;
        }

        public void SetTexture(string property, Texture value)
        {
            properties[property] = value;
        }
    }

    /// <summary>Colours along 0..1 between keys; with no keys it is white.</summary>
    [Serializable]
    public class Gradient
    {
        public Color[] colorKeys = new Color[0];

        public Color Evaluate(float time)
        {
            if (colorKeys.Length == 0) return Color.white;
            if (colorKeys.Length == 1) return colorKeys[0];
            float position = Mathf.Clamp01(time) * (colorKeys.Length - 1);
            int index = Math.Min((int)position, colorKeys.Length - 2);
            float t = position - index;
            Color a = colorKeys[index], b = colorKeys[index + 1];
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}
