// Stand-in for UnityEngine.UI: the widgets keep their state (text, colour, fill, value, whether they
// can be pressed) and a Button runs its onClick when clicked; nothing is drawn. Left out: layout,
// drawing, navigation, masking.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color colorValue = Color.white;
        [SerializeField] private Material materialValue;

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public virtual Material material
        {
            get { return materialValue; }
            set { materialValue = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string textValue = string.Empty;

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? string.Empty; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite spriteValue;
        [SerializeField] private float fillAmountValue = 1f;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }

        /// <summary>How much of the image shows, from 0 to 1.</summary>
        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture textureValue;
        [SerializeField] private Rect uvRectValue = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return textureValue; }
            set { textureValue = value; }
        }

        public Rect uvRect
        {
            get { return uvRectValue; }
            set { uvRectValue = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool interactableValue = true;
        [SerializeField] private Graphic targetGraphicValue;

        public bool interactable
        {
            get { return interactableValue; }
            set { interactableValue = value; }
        }

        public Graphic targetGraphic
        {
            get { return targetGraphicValue; }
            set { targetGraphicValue = value; }
        }

        /// <summary>Whether a press reaches it: active, enabled and interactable.</summary>
        public bool IsInteractable()
        {
            return interactableValue && isActiveAndEnabled;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return onClickValue; }
            set { onClickValue = value; }
        }

        /// <summary>A click runs onClick when the button can be pressed.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                onClickValue.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField] private string textValue = string.Empty;

        /// <summary>Asked about each typed character; it returns the character to add, or '\0' for none.</summary>
        public OnValidateInput onValidateInput;

        /// <summary>The text; text set in full (typed) goes through onValidateInput character by character.</summary>
        public string text
        {
            get { return textValue; }
            set
            {
                var typed = value ?? string.Empty;
                if (onValidateInput == null)
                {
                    textValue = typed;
                    return;
                }
                textValue = string.Empty;
                foreach (var c in typed)
                {
                    var accepted = onValidateInput(textValue, textValue.Length, c);
                    if (accepted != '\0') textValue += accepted;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float minValueValue;
        [SerializeField] private float maxValueValue = 1f;
        [SerializeField] private float valueValue;

        public float minValue
        {
            get { return minValueValue; }
            set { minValueValue = value; this.value = valueValue; }
        }

        public float maxValue
        {
            get { return maxValueValue; }
            set { maxValueValue = value; this.value = valueValue; }
        }

        /// <summary>The value, kept between minValue and maxValue.</summary>
        public float value
        {
            get { return valueValue; }
            set { valueValue = Mathf.Clamp(value, minValueValue, maxValueValue); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform viewportValue;
        [SerializeField] private bool verticalValue = true;
        [SerializeField] private float verticalNormalizedPositionValue = 1f;
        [SerializeField] private float horizontalNormalizedPositionValue;

        public RectTransform viewport
        {
            get { return viewportValue; }
            set { viewportValue = value; }
        }

        public bool vertical
        {
            get { return verticalValue; }
            set { verticalValue = value; }
        }

        /// <summary>Where the view is scrolled to sideways: 0 at the left, 1 at the right.</summary>
        public float horizontalNormalizedPosition
        {
            get { return horizontalNormalizedPositionValue; }
            set { horizontalNormalizedPositionValue = Mathf.Clamp01(value); }
        }

        /// <summary>Where the view is scrolled to: 1 at the top, 0 at the bottom.</summary>
        public float verticalNormalizedPosition
        {
            get { return verticalNormalizedPositionValue; }
            set { verticalNormalizedPositionValue = Mathf.Clamp01(value); }
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out here, so there is nothing to rebuild.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
