using System;

namespace ALVATRO.ToolPattern.Presentation.Dialogs
{
    /// <summary>
    /// View model of a dialog window: Close asks it to close (false refuses), Closed tells it did.
    /// </summary>
    public interface IDialogViewModel
    {
        event EventHandler Closed;

        bool Close();
    }

    /// <summary>
    /// Shows a dialog view model in its window, modal or not, owned by the shell or not.
    /// </summary>
    public interface IDialogManager
    {
        void Show(IDialogViewModel viewModel, bool modal, bool owned);

        void Close(IDialogViewModel viewModel);
    }

    public enum MessageDialogButton
    {
        OK,
        OkCancel,
        YesNo,
        YesNoCancel
    }

    public enum MessageDialogImage
    {
        None,
        Error,
        Information,
        Question,
        Warning
    }

    public enum MessageDialogResult
    {
        None,
        OK,
        Yes,
        No,
        Canceled
    }

    /// <summary>
    /// Message box of the workbench.
    /// </summary>
    public interface IMessageDialog
    {
        MessageDialogResult ShowDialog(string message, string caption, string title, MessageDialogButton button, MessageDialogImage image);
    }
}
