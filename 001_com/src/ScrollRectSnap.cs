using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal ScrollRect one page at a time, as a carousel does: it snaps to a page, to the
/// next or to the previous one (at the ends it stays), and tells OnPageChanged of the page it snapped to.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
    public ScrollRect ScrollRect;
    public float SnapDuration = 0.25f;

    public readonly Command<int> OnPageChanged = new Command<int>();

    public int Page { get; private set; }
    private int pageCount;

    public void Refresh(int pages)
    {
        pageCount = pages;
    }

    public void SnapTo(int page, bool animate = false)
    {
        if (pageCount == 0)
        {
            return;
        }
        Page = Mathf.Clamp(page, 0, pageCount - 1);
        float position = pageCount > 1 ? (float)Page / (pageCount - 1) : 0f;
        if (animate)
        {
            DOTween.To(x => ScrollRect.horizontalNormalizedPosition = x, ScrollRect.horizontalNormalizedPosition, position, SnapDuration);
        }
        else
        {
            ScrollRect.horizontalNormalizedPosition = position;
        }
        OnPageChanged.Fire(Page);
    }

    public void SnapToNext()
    {
        SnapTo(Page + 1, true);
    }

    public void SnapToPrevious()
    {
        SnapTo(Page - 1, true);
    }
}
