/*
 * Two one-way WPF value converters. SensorImageConverter shows an element only when the bound
 * image path equals the path tied to its string converter parameter.
 * InverseBoolToGridRowHeightConverter turns a bool into a grid row height.
 */
using System;
using System.Windows.Data;

namespace MainModulePresentation.Converter
{
    public class SensorImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A parameter that is not a string throws InvalidCastException here, and a null
            // parameter matches no case.
            var converter = (string)parameter;
            if (value != null)
                switch (converter)
                {
                    case "image1":
                        {
                            return (value.ToString() == "../../Picture/sensor.PNG") ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        }

                    case "WideBeamGrid":
                        {
                            return (value.ToString() == "../../Picture/Sensor_XXS.PNG") ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        }
                }
            // Reached for a null value or for any parameter other than the two cases, so an
            // unknown parameter hides the element.
            return System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class InverseBoolToGridRowHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True gives one star share of the remaining grid space and false a zero-pixel row; a
            // null or non-bool value throws on unboxing.
            return ((bool)value == true) ? new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) :  new System.Windows.GridLength(0.0) ;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
