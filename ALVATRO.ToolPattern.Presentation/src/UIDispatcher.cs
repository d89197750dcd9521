using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace ALVATRO.ToolPattern.Presentation
{
    /// <summary>
    /// The dispatcher of the user-interface thread (the application's).
    /// </summary>
    public static class UIDispatcher
    {
        public static Dispatcher Current
        {
            get { return Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher; }
        }
    }

    /// <summary>
    /// Base of the models behind view models.
    /// </summary>
    public abstract class ModelView : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
