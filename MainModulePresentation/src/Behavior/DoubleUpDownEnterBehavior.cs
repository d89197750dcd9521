/*
 * When Return is pressed on a DoubleUpDown whose Value is bound, it writes Value to the binding
 * source and then moves logical focus to the nearest focusable ancestor. Without a binding on
 * Value, neither step happens.
 */
namespace MainModulePresentation.Behavior
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Xceed.Wpf.Toolkit;

    using BehaviorBase = System.Windows.Interactivity.Behavior<Xceed.Wpf.Toolkit.DoubleUpDown>; 

    public class DoubleUpDownEnterBehavior : BehaviorBase
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }

        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var be = this.AssociatedObject.GetBindingExpression(DoubleUpDown.ValueProperty);
                if (be != null)
                {
                    be.UpdateSource();
                    // Put the focus on a focusable parent
                    FrameworkElement parent = (AssociatedObject.Parent as FrameworkElement);
                    // Walks the logical Parent chain, not the visual tree. It stops at the first
                    // focusable element, or at null when the chain ends or reaches a parent that
                    // is not a FrameworkElement.
                    while (parent != null && parent is IInputElement && !((IInputElement)parent).Focusable)
                    {
                        parent = parent.Parent as FrameworkElement;
                    }

                    DependencyObject scope = FocusManager.GetFocusScope(this.AssociatedObject);
                    // If no focusable ancestor was found, null is passed as the focus scope's
                    // focused element.
                    FocusManager.SetFocusedElement(scope, parent as IInputElement);
                }
            }
        }
    }
}
