using System;

/// <summary>
/// A question the player confirms or cancels, queued behind other sequences: the basic dialog with
/// the message, a confirm button that runs the action and closes it, and a cancel button (or Escape).
/// </summary>
public static class ConfirmDialog
{
    public struct Parameters
    {
        public string Message;
        public string ConfirmText;
        public Action OnConfirm;

        public Parameters(string message, string confirmText, Action onConfirm)
        {
            Message = message;
            ConfirmText = confirmText;
            OnConfirm = onConfirm;
        }
    }

    public static void AppendSequence(Parameters data)
    {
        BasicDialog.AppendSequence(data.Message, false,
            new BasicDialog.Button { Text = data.ConfirmText, Action = () => data.OnConfirm(), IsClose = true },
            new BasicDialog.Button { Text = Lang.Tran("button-cancel", "Cancel"), IsClose = true });
    }
}
