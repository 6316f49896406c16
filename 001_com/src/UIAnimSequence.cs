using DG.Tweening;
using UnityEngine;

/// <summary>
/// An animation of a piece of UI, played as a DOTween sequence; it lasts Duration seconds.
/// </summary>
public class UIAnimSequence : MonoBehaviour
{
    public float Duration = 0.3f;

    private Sequence sequence;

    public Sequence Sequence
    {
        get
        {
            PreloadSequence();
            return sequence;
        }
    }

    /// <summary>Builds the sequence without playing it.</summary>
    public void PreloadSequence()
    {
        if (sequence == null)
        {
            sequence = DOTween.Sequence().AppendInterval(Duration);
            sequence.Pause();
        }
    }

    /// <summary>Plays the animation from the start (a played sequence is done, so a new one is built).</summary>
    public Sequence OnTriggerSequence()
    {
        Reset();
        sequence.Play();
        return sequence;
    }

    public bool IsPlaying()
    {
        return sequence != null && sequence.IsPlaying();
    }

    /// <summary>Jumps to the end; withCallbacks runs what waits for the end.</summary>
    public void Skip(bool withCallbacks = false)
    {
        if (sequence != null)
        {
            sequence.Complete(withCallbacks);
        }
    }

    /// <summary>The animation is set back to be played again.</summary>
    public void Reset()
    {
        if (sequence != null)
        {
            sequence.Kill();
        }
        sequence = null;
        PreloadSequence();
    }
}
