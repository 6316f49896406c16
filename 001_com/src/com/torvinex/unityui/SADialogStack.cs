using System;
using System.Collections.Generic;

namespace com.torvinex.unityui
{
    /// <summary>The open dialogs, the current (top) one last.</summary>
    public class SADialogStack
    {
        private readonly List<SABaseDialog> dialogs = new List<SABaseDialog>();

        /// <summary>A dialog opened on an empty stack.</summary>
        public event Action FirstDialogOpened;

        /// <summary>The last dialog was closed.</summary>
        public event Action LastDialogClosed;

        public SABaseDialog CurrentDialog
        {
            get { return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : null; }
        }

        public bool HasDialog
        {
            get { return dialogs.Count > 0; }
        }

        /// <summary>The open dialogs from the bottom up.</summary>
        public IEnumerable<SABaseDialog> All
        {
            get { return dialogs.ToArray(); }
        }

        public bool ContainsDialog(Func<SABaseDialog, bool> match)
        {
            return dialogs.Exists(d => match(d));
        }

        /// <summary>Puts the dialog on top; the one below is queued.</summary>
        public void Push(SABaseDialog dialog)
        {
            var below = CurrentDialog;
            dialog.Stack = this;
            dialogs.Add(dialog);
            if (below != null)
            {
                below.MovedToDialogQueue();
            }
            else if (FirstDialogOpened != null)
            {
                FirstDialogOpened();
            }
            dialog.MovedDialogToTop();
        }

        /// <summary>Takes the dialog off; when it was on top, the one below comes to the top.</summary>
        public void Remove(SABaseDialog dialog)
        {
            bool wasTop = dialog == CurrentDialog;
            if (!dialogs.Remove(dialog))
            {
                return;
            }
            dialog.Stack = null;
            if (wasTop && CurrentDialog != null)
            {
                CurrentDialog.MovedDialogToTop();
            }
            else if (dialogs.Count == 0 && LastDialogClosed != null)
            {
                LastDialogClosed();
            }
        }
    }
}
