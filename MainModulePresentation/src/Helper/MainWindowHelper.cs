/*
 * Brings the application's main window to the foreground and gives it focus. This runs
 * synchronously on the UI dispatcher, and nothing happens when there is no dispatcher or no main
 * window.
 */
using System.Windows;
using System.Windows.Input;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Helper
{
    public static class MainWindowHelper
    {
        public static void ActivateMainWindow()
        {
            if (UIDispatcherHelper.GetDispatcher() != null)
            {
                UIDispatcherHelper.GetDispatcher().Invoke(
                () =>
                {
                    if (Application.Current.MainWindow != null)
                    {
                        Logger.Information(1, $"Activate main window {Application.Current.MainWindow.Title}");
                        Application.Current.MainWindow.Activate();

                        // Switching Topmost on and then off raises the window above others without
                        // leaving it always on top.
                        Application.Current.MainWindow.Topmost = true;
                        Application.Current.MainWindow.Topmost = false;

                        Application.Current.MainWindow.Focus();

                        // Makes command bindings query CanExecute again now that focus has moved.
                        CommandManager.InvalidateRequerySuggested();
                    }
                });
            }
        }
    }
}
