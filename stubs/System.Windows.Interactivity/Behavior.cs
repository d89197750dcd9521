// Stand-in for System.Windows.Interactivity's behaviours: a Behavior is attached to one element
// (AssociatedObject), runs OnAttached when attached and OnDetaching when taken off. Behaviours are
// attached by adding them to Interaction.GetBehaviors(element) (in XAML: <i:Interaction.Behaviors>).
// Behaviours are freezables held in a freezable collection on the element, so bindings set on them
// (for example to the element's DataContext) resolve against the element.
using System;
using System.Collections.Specialized;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Animatable
    {
        internal DependencyObject AssociatedElement { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (AssociatedElement != null)
            {
                throw new InvalidOperationException("The behavior is already attached to an element.");
            }
            AssociatedElement = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedElement != null)
            {
                OnDetaching();
                AssociatedElement = null;
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject
        {
            get { return (T)AssociatedElement; }
        }
    }

    /// <summary>The behaviours of one element: adding one attaches it to the element, removing it detaches it.</summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(owner);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Behavior behavior in e.OldItems)
                {
                    behavior.Detach();
                }
            }

            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.Attach(owner);
                }
            }
        }
    }

    public static class Interaction
    {
        // Registered under another name than the accessor's: WPF's XAML reader reads a property it
        // finds by name directly (still null), and only calls GetBehaviors, which makes the
        // element's own collection, when it finds none.
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ElementBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
