using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// A dialog of a dialog stack. The top dialog is the one shown and played into; a dialog that
    /// another covers is queued below it. Closing takes it off the stack and plays it out; once out it
    /// is closed and destroyed.
    /// </summary>
    public abstract class SABaseDialog : MonoBehaviour
    {
        internal SADialogStack Stack;

        public bool IsClosed { get; private set; }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void Close()
        {
            if (IsClosed)
            {
                return;
            }
            if (Stack != null)
            {
                Stack.Remove(this);
            }
            TransitionDialogOut();
        }

        /// <summary>The Escape key (or the back key) while this dialog is shown; by default nothing happens.</summary>
        public virtual void CloseFromEscKey()
        {
        }

        public virtual bool IsTransitionActive()
        {
            return false;
        }

        public virtual void MovedDialogToTop(bool playTransition = true)
        {
            if (playTransition)
            {
                TransitionDialogIn();
            }
        }

        public virtual void MovedToDialogQueue(bool playTransition = true)
        {
        }

        protected virtual void TransitionDialogIn()
        {
            gameObject.SetActive(true);
        }

        /// <summary>The end of the way out: the dialog is closed and destroyed.</summary>
        protected virtual void TransitionDialogOut()
        {
            IsClosed = true;
            Destroy(gameObject);
        }
    }
}
