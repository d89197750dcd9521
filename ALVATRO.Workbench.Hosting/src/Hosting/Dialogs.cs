using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using ALVATRO.ToolPattern.Presentation.Dialogs;
using ALVATRO.ToolPattern.Presentation.ViewModels;

namespace ALVATRO.Workbench.Hosting
{
    /// <summary>
    /// Shows a dialog view model in the window that is its view. Closing the window asks the view
    /// model (Close); the view model's Closed closes the window.
    /// </summary>
    public class DialogManager : IDialogManager
    {
        private readonly Dictionary<IDialogViewModel, Window> windows = new Dictionary<IDialogViewModel, Window>();

        public void Show(IDialogViewModel viewModel, bool modal, bool owned)
        {
            var window = (Window)((ViewModel)viewModel).View;
            windows[viewModel] = window;
            if (owned && Application.Current != null && Application.Current.MainWindow != window)
            {
                window.Owner = Application.Current.MainWindow;
            }

            EventHandler closed = null;
            // A window the user closes is first given up, so the view model's own close does not
            // close it a second time; it is kept when the view model refuses.
            CancelEventHandler closing = (s, e) =>
            {
                if (windows.Remove(viewModel) && !viewModel.Close())
                {
                    windows[viewModel] = window;
                    e.Cancel = true;
                }
            };
            closed = (s, e) =>
            {
                viewModel.Closed -= closed;
                window.Closing -= closing;
                Close(viewModel);
            };
            viewModel.Closed += closed;
            window.Closing += closing;

            if (modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        public void Close(IDialogViewModel viewModel)
        {
            Window window;
            if (windows.TryGetValue(viewModel, out window))
            {
                windows.Remove(viewModel);
                window.Close();
            }
        }
    }

    /// <summary>
    /// The workbench message box: the caption heads the message, the title names the window.
    /// </summary>
    public class MessageDialog : IMessageDialog
    {
        public MessageDialogResult ShowDialog(string message, string caption, string title, MessageDialogButton button, MessageDialogImage image)
        {
            string text = string.IsNullOrEmpty(caption) ? message : caption + Environment.NewLine + Environment.NewLine + message;
            Window owner = Application.Current?.MainWindow;
            MessageBoxButton buttons = (MessageBoxButton)Enum.Parse(typeof(MessageBoxButton), button.ToString(), true);
            MessageBoxImage icon = (MessageBoxImage)Enum.Parse(typeof(MessageBoxImage), image.ToString());
            MessageBoxResult result = owner != null && owner.IsVisible
                ? MessageBox.Show(owner, text, title, buttons, icon)
                : MessageBox.Show(text, title, buttons, icon);
            return result == MessageBoxResult.Cancel ? MessageDialogResult.Canceled : (MessageDialogResult)Enum.Parse(typeof(MessageDialogResult), result.ToString());
        }
    }
}
