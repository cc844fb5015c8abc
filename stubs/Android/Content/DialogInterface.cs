// Stand-in of Mono.Android's Android.Content dialog interfaces and button events.
using System;

namespace Android.Content
{
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    /// <summary>
    /// Declares only Dismiss, while Android's DialogInterface also has Cancel.
    /// </summary>
    public interface IDialogInterface
    {
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnShowListener
    {
        void OnShow(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}
