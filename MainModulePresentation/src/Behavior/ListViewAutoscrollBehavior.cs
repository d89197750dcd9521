/*
 * Keeps a ListView showing its newest entry. While the view is loaded, it listens to its
 * ItemsSource's collection-change notifications and, on each Add, passes a scroll to the last item
 * to UIDispatcherHelper.Invoke. Subscribing follows Loaded and Unloaded rather than attach and
 * detach, so only the source present at load time is observed.
 */
namespace MainModulePresentation.Behavior
{
    using System;
    using System.Collections.Specialized;
    using System.Windows;
    using MainModulePresentation.Helper;
    using ALVATRO.ToolPattern.Presentation;
    using BehaviorBase = System.Windows.Interactivity.Behavior<System.Windows.Controls.ListView>;

    /// <summary>
    /// Scroll to the last item.
    /// </summary>
    public class ListViewAutoscrollBehavior : BehaviorBase
    {
        protected override void OnAttached()
        {
            this.AssociatedObject.Loaded += OnLoaded;
            this.AssociatedObject.Unloaded += OnUnLoaded;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.Loaded -= OnLoaded;
            this.AssociatedObject.Unloaded -= OnUnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A source that does not implement INotifyCollectionChanged, such as a plain array,
            // gets no autoscroll.
            var collection = this.AssociatedObject.ItemsSource as INotifyCollectionChanged;
            if (collection == null)
            {
                return;
            }
            collection.CollectionChanged += OnCollectionChanged;
        }

        void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            // ItemsSource is read again here, so the unsubscribe applies to whatever source is set
            // at unload time.
            var collection = this.AssociatedObject.ItemsSource as INotifyCollectionChanged;
            if (collection == null)
            {
                return;
            }
            collection.CollectionChanged -= OnCollectionChanged;
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add triggers a scroll. Remove, Replace, Move and Reset are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Any exception from reading the items or scrolling is swallowed.
                try
                {
                    var count = this.AssociatedObject.Items.Count;
                    if (count == 0)
                    {
                        return;
                    }
                    // This is the last entry of the view's Items, which reflects any sorting or
                    // filtering, so it is not necessarily the item that was just added.
                    var item = this.AssociatedObject.Items[count - 1];
                    UIDispatcherHelper.Invoke(() =>
                    {
                        this.AssociatedObject.ScrollIntoView(item);
                    });
                }
                catch { }
            }
        }
    }
}
