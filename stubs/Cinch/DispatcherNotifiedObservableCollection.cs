// Stand-in for Cinch's DispatcherNotifiedObservableCollection<T>: an ObservableCollection that raises
// its change notifications on the dispatcher (UI) thread it was created for, so it can be filled
// from a worker thread while bound to the view.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Cinch
{
    public class DispatcherNotifiedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly Dispatcher dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;

        public DispatcherNotifiedObservableCollection()
        {
        }

        public DispatcherNotifiedObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            OnDispatcher(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            OnDispatcher(() => base.OnPropertyChanged(e));
        }

        private void OnDispatcher(Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
