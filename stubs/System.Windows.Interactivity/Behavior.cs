// Stand-in for System.Windows.Interactivity's behaviours: a Behavior is attached to one element
// (AssociatedObject), runs OnAttached when attached and OnDetaching when taken off. Behaviours are
// attached by adding them to Interaction.GetBehaviors(element) (in XAML: <i:Interaction.Behaviors>).
using System;
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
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
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject
        {
            get { return (T)AssociatedElement; }
        }
    }

    /// <summary>The behaviours of one element: adding one attaches it to the element, removing it detaches it.</summary>
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            item.Attach(owner);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            item.Attach(owner);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (Behavior behavior in this)
            {
                behavior.Detach();
            }
            base.ClearItems();
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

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
