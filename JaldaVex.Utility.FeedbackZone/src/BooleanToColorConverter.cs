/*
 * Converts a bool binding into a brush: true gives a new SkyBlue SolidColorBrush and false gives
 * null, meaning no brush. Only Brush targets are accepted, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JaldaVex.Utility;
using System.Windows.Media;
using System.Windows;

namespace JaldaVex.Utility.FeedbackZone
{
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Brush))
                throw new InvalidOperationException(Messages.TheTargetMustBeOfTypeSystemWindowsMediaBrush);

            // The value is unboxed straight to Boolean, so a null or non-bool value throws instead
            // of counting as false.
            if ((Boolean)value)
                return new SolidColorBrush(Colors.SkyBlue);
            else return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
