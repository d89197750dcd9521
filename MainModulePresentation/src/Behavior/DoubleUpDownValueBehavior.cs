/*
 * Keeps a DoubleUpDown's Value between Minimum and Maximum. When ValueChanged reports a new value
 * outside that range, it puts back the old value, clamped into range if needed.
 */
namespace MainModulePresentation.Behavior
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using Xceed.Wpf.Toolkit;

    using BehaviorBase = System.Windows.Interactivity.Behavior<Xceed.Wpf.Toolkit.DoubleUpDown>; 

    public class DoubleUpDownValueBehavior : BehaviorBase
    {
        protected override void OnAttached()
        {
            this.AssociatedObject.ValueChanged += AssociatedObject_ValueChanged;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.ValueChanged -= AssociatedObject_ValueChanged;
        }

        void AssociatedObject_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Every change is marked handled, whether in range or not, so it does not bubble
            // further.
            e.Handled = true;
            if (Convert.ToDouble(e.NewValue) < this.AssociatedObject.Minimum ||
               Convert.ToDouble(e.NewValue) > this.AssociatedObject.Maximum)
            {
                // This compares the boxed objects by reference, not their numbers.
                if (e.OldValue != e.NewValue)
                {
                    // Example: with Minimum 0, Maximum 10, old 4 and new 12, Value goes back to 4.
                    // If the old value were 15, it would be clamped to 10.
                    double value = Convert.ToDouble(e.OldValue, CultureInfo.InvariantCulture);
                    if (value < this.AssociatedObject.Minimum)
                    {
                        value = (double)this.AssociatedObject.Minimum;
                    }
                    else if (value > this.AssociatedObject.Maximum)
                    {
                       value = (double)this.AssociatedObject.Maximum;
                    }
                    // Setting Value raises ValueChanged again. The restored value is in range, so
                    // that second pass changes nothing.
                    this.AssociatedObject.Value = value;
                }
            }
        }
    }
}
