/*
 * Moves and resizes its RectTransform by the screen config's edge offsets when UpdatePosition is
 * called, with a flag for each edge. Top and left offsets shift the anchored position and grow the
 * size, while bottom and right offsets only grow the size.
 */
using com.torvinex.unityui;
using UnityEngine;

public class UIRelativeToSafeRegion : MonoBehaviour
{
    [Header("Offsets To Screen Edge")]
    public bool TopOfssetToScreen;
    public bool TopOffsetInverse;
    public bool BottomOfssetToScreen;
    public bool BottomOffsetInverse;
    public bool LeftOfssetToScreen;
    public bool LeftOffsetInverse;
    public bool RightOfssetToScreen;
    public bool RightOffsetInverse;

    private SAUIScreenConfig _currentUiConfig;

    private RectTransform _rectTransform;
    /// <summary>
    /// Caches the cast on first use; it is null if the object has no RectTransform.
    /// </summary>
    protected RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = transform as RectTransform;
            }
            return _rectTransform;
        }
    }
    
    /// <summary>
    /// Offsets are added to the current position and size, so each call applies them again. For
    /// example, with a top offset of 40 and TopOfssetToScreen set, y and height both grow by 40;
    /// with TopOffsetInverse also set, both shrink by 40.
    /// </summary>
    public void UpdatePosition(SAUIScreenConfig screenConfig)
    {
        if (screenConfig == null)
        {
            return;
        }

        var position = rectTransform.anchoredPosition;
        var deltaSize = rectTransform.sizeDelta;

        var topOffset = screenConfig.Offset.top * (TopOffsetInverse ? -1 : 1);
        var bottomOffset = screenConfig.Offset.bottom * (BottomOffsetInverse ? -1 : 1);
        var leftOffset = screenConfig.Offset.left * (LeftOffsetInverse ? -1 : 1);
        var rightOffset = screenConfig.Offset.right * (RightOffsetInverse ? -1 : 1);

        if (TopOfssetToScreen)
        {
            position.y += topOffset;
            deltaSize.y += topOffset;
        }
        if (BottomOfssetToScreen)
        {
            deltaSize.y += bottomOffset;
        }
        if (LeftOfssetToScreen)
        {
            position.x += leftOffset;
            deltaSize.x += leftOffset;
        }
        if (RightOfssetToScreen)
        {
            deltaSize.x += rightOffset;
        }

        rectTransform.anchoredPosition = position;
        rectTransform.sizeDelta = deltaSize;
    }
}
