// Stand-in for Cinch's PropertyObserver<T>: calls a handler, with the source object, whenever the
// source raises PropertyChanged for a registered property. It listens through WPF's weak
// PropertyChangedEventManager, so neither the source nor the observer is kept alive by the other.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cinch
{
    public class PropertyObserver<TPropertySource> where TPropertySource : INotifyPropertyChanged
    {
        private readonly Dictionary<string, Action<TPropertySource>> handlers = new Dictionary<string, Action<TPropertySource>>();

        public PropertyObserver(TPropertySource propertySource)
        {
            PropertyChangedEventManager.AddHandler(propertySource, OnPropertyChanged, string.Empty);
        }

        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            handlers[ObservableHelper.GetPropertyName(expression)] = handler;
            return this;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Action<TPropertySource> handler;
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                // An empty name means every property changed.
                foreach (Action<TPropertySource> each in new List<Action<TPropertySource>>(handlers.Values))
                {
                    each((TPropertySource)sender);
                }
            }
            else if (handlers.TryGetValue(e.PropertyName, out handler))
            {
                handler((TPropertySource)sender);
            }
        }
    }
}
