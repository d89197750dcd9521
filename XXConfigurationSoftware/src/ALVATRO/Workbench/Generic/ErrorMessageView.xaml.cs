using System.Windows;

namespace ALVATRO.Workbench.Generic
{
    /// <summary>
    /// Interaction logic for ErrorMessageView.xaml
    /// </summary>
    public partial class ErrorMessageView : Window
    {
        /// <summary>
        /// Fixed text explaining that the application closes and how to copy the report.
        /// </summary>
        private readonly string contextMessage = "The application will now be closed because an unexpected error occured.\nUnfortunately, contents not previously saved are lost.\nThe error report shown below may help us to identify the problem.\nTo send it, please select the contents of the box below by left-click then Ctrl-A,\nthen right click and select \"Copy\" to copy the text into the clipboard,\nthen paste it into your favorite mail program.";

        public ErrorMessageView()
        {
            this.InitializeComponent();

            // Centered over the main window once one is shown; before that this window is the
            // application's main window itself, or the shell has never been shown, and it has no owner.
            if (Application.Current.MainWindow != this && Application.Current.MainWindow?.IsVisible == true)
                Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public string ContextMessage
        {
            get { return this.contextMessage; }
        }

        /// <summary>
        /// Bound one-way into the read-only report box, so it is set before the window is shown.
        /// </summary>
        public string ExceptionMessage { get; set; }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
