// Stand-in for more of Unity's engine types, state only: RectTransform (the transform of UI objects),
// CanvasGroup, ParticleSystem, assets (Sprite, Texture, Material) as blank objects, Gradient, and the
// attributes the game puts on its components. Left out: rendering and everything drawn.
using System;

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

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Material(Material source)
        {
            name = source != null ? source.name : string.Empty;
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
