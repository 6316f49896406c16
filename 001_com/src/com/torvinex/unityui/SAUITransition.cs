using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>The stages of a screen transition, in order.</summary>
    public enum SAUITranstionState
    {
        FADING_IN,
        FADING_OUT,
        Finished
    }

    /// <summary>
    /// A transition that covers the screen (fade in) and uncovers it again (fade out); subclasses
    /// play it and report when each half is done.
    /// </summary>
    public abstract class SAUITransition : MonoBehaviour
    {
        public SAUITranstionState State { get; private set; } = SAUITranstionState.Finished;

        public bool Transitioning
        {
            get { return State != SAUITranstionState.Finished; }
        }

        public void FadeIn(bool instantly = false)
        {
            State = SAUITranstionState.FADING_IN;
            DoFadeIn(instantly);
        }

        public void FadeOut(bool instantly = false)
        {
            State = SAUITranstionState.FADING_OUT;
            DoFadeOut(instantly);
        }

        protected abstract void DoFadeIn(bool instantly);

        protected abstract void DoFadeOut(bool instantly);

        /// <summary>Ends the running half at once.</summary>
        public virtual void FastForward()
        {
        }

        /// <summary>The screen is covered; it stays so until faded out.</summary>
        protected void OnFadedIn()
        {
        }

        protected void OnFadedOut()
        {
            State = SAUITranstionState.Finished;
        }
    }
}
