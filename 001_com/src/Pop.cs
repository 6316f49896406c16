using DG.Tweening;
using UnityEngine;

/// <summary>Draws the eye to content that has just changed: the object springs up to its full size.</summary>
public class Pop : MonoBehaviour
{
    public float Duration = 0.3f;

    /// <summary>fromNothing: the object starts from zero size, else from where it is.</summary>
    public void PopBegin(bool fromNothing)
    {
        transform.DOKill();
        if (fromNothing)
        {
            transform.localScale = Vector3.zero;
        }
        transform.DOScale(Vector3.one, Duration).SetEase(Ease.OutBack);
    }
}
