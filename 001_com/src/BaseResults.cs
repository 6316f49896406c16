/*
 * A results screen. Activate shows it and plays the intro. Complete starts a coroutine that, when
 * an outro is wanted, waits PostCompleteWait seconds or until a fresh mouse press, then fires
 * OnResultsComplete and either plays the outro or hides the object. IsActive turns false as soon
 * as Complete is called, before the wait.
 */
using System.Collections;
using UnityEngine;

public class BaseResults : MonoBehaviour {
    public UIAnimSequence IntroSequence;
    public UIAnimSequence OutroSequence;
    public float PostCompleteWait = 1.5f;
    public readonly Command OnResultsComplete = new Command();

    protected GameSessionModel GameSession;
    
    public bool IsActive { get; private set; }
    
    public bool PlayOutro { get; private set; }

    public virtual void Init(GameSessionModel gameSessionModel)
    {
        GameSession = gameSessionModel;
    }

    public virtual void Activate(bool playOut = true)
    {
        PlayOutro = playOut;
        gameObject.SetActive(true);
        IsActive = true;
        if (IntroSequence != null)
            IntroSequence.OnTriggerSequence();
    }

    public virtual void Complete()
    {
        IsActive = false;
        this.StartProfiledCoroutine("CompleteSequence", CompleteSequence());
    }

    protected IEnumerator CompleteSequence()
    {
        float duration = 0;
        // Skipping needs the button to be seen up at least once, so a press held from the previous
        // screen does not skip. If the button is held at Complete, the loop waits for release, and
        // the next press breaks out.
        bool canSkip = false;
        if (PlayOutro)
        {
            while (duration < PostCompleteWait)
            {
                duration += Time.deltaTime;
                if (!canSkip && !Input.GetMouseButton(0))
                {
                    canSkip = true;
                }
                if (canSkip && Input.GetMouseButton(0)) 
                    break;
                yield return null;
            }
        }

        // Fires whether or not PlayOutro is set; with PlayOutro false there is no wait, and the
        // object stays active.
        OnResultsComplete.Fire();
        if (PlayOutro)
        {
            if (OutroSequence != null)
                OutroSequence.OnTriggerSequence();
            else
                gameObject.SetActive(false);
        }
    }
}
