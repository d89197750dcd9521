// Stand-in for the Xceed WPF Toolkit's DoubleUpDown: a text box holding a number. Value (nullable)
// follows the text as it is typed (in the current culture) while the text reads as a number within
// Minimum..Maximum; typed text outside that range leaves Value as it was. The text shows Value when
// it is set; the Up / Down keys add / take Increment, kept within Minimum..Maximum; ValueChanged is
// raised with the old and new value. Values set through bindings are not clamped (the program's
// behaviours check the range).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DoubleUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double?), typeof(DoubleUpDown), new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double?), typeof(DoubleUpDown), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(double), typeof(DoubleUpDown), new PropertyMetadata(1d));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DoubleUpDown));

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double? Minimum
        {
            get { return (double?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double? Maximum
        {
            get { return (double?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double parsed;
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = null;
            }
            else if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed) && parsed != Value
                && !(parsed < Minimum) && !(parsed > Maximum))
            {
                Value = parsed;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!e.Handled && !IsReadOnly && (e.Key == Key.Up || e.Key == Key.Down))
            {
                double next = (Value ?? 0) + (e.Key == Key.Up ? Increment : -Increment);
                Value = Math.Max(Minimum ?? double.MinValue, Math.Min(Maximum ?? double.MaxValue, next));
                e.Handled = true;
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleUpDown upDown = (DoubleUpDown)d;
            double? value = (double?)e.NewValue;
            double shown;
            bool textShowsValue = value == null
                ? string.IsNullOrWhiteSpace(upDown.Text)
                : double.TryParse(upDown.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out shown) && shown == value;
            // Text being typed that already reads as the value (such as "1." for 1) is left alone.
            if (!textShowsValue)
            {
                upDown.Text = value == null ? string.Empty : value.Value.ToString(CultureInfo.CurrentCulture);
            }
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
