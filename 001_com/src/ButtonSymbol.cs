/*
 * Extends a UI button symbol with text, tint and click-sound properties exposed through
 * UISymbolProperty. Setting TextId or FallbackText, or enabling the object, refreshes a
 * UITextSymbol on the same GameObject. Color reads and writes the button's target graphic, and SFX
 * forwards to an assigned ButtonSound.
 */
using UnityEngine;
using UnityEngine.Events;
using com.torvinex.unityui;

/**
 * UI button symbol. 
 */
public class ButtonSymbol : UIButtonSymbol
{
    [SerializeField]
    protected ButtonSound ButtonSound;
    [SerializeField]
    private string textId;
    [SerializeField]
    private string fallbackText;
    private UITextSymbol textSymbolCache;

    /// <summary>
    /// Caches the component after the first successful lookup; while none exists, each call looks
    /// it up again.
    /// </summary>
    private UITextSymbol GetTextSymbol()
    {
        if (textSymbolCache == null)
        {
            textSymbolCache = GetComponent<UITextSymbol>();
        }

        return textSymbolCache;
    }

    [UISymbolProperty]
    public string FallbackText
    {
        set
        {
            fallbackText = value;
            UpdateText();
        }
        get
        {
            return fallbackText;
        }
    }

    [UISymbolProperty]
    public string TextId
    {
        set
        {
            textId = value;
            UpdateText();
        }
        get
        {
            return textId;
        }
    }

    private void OnEnable()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        UITextSymbol textSymbol = GetTextSymbol();
        if (textSymbol != null)
        {
            // Translation runs only in play mode. Outside play mode the raw fallback is shown, and
            // when both strings are empty the current text is left unchanged.
            if (Application.isPlaying && (!string.IsNullOrEmpty(textId) || !string.IsNullOrEmpty(FallbackText)))
            {
                textSymbol.Text = Lang.Tran(textId, FallbackText);
            }
            else if (!string.IsNullOrEmpty(FallbackText))
            {
                textSymbol.Text = FallbackText;
            }
        }
    }

    [UISymbolProperty]
    public Color Color
    {
        get
        {
            // Reports white when there is no button or target graphic, and the setter ignores the
            // value in that case.
            return (ButtonObject != null && ButtonObject.targetGraphic != null) ? ButtonObject.targetGraphic.color : Color.white;
        }
        set
        {
            if (ButtonObject != null && ButtonObject.targetGraphic != null)
            {
                ButtonObject.targetGraphic.color = value;
            }
        }
    }

    [UISymbolProperty]
    public string SFX
    {
        get
        {
            // Returns an empty string and ignores writes when no ButtonSound is assigned.
            return ButtonSound != null ? ButtonSound.Event : string.Empty;
        }
        set
        {
            if (ButtonSound != null)
            {
                ButtonSound.Event = value;
            }
        }
    }
}
