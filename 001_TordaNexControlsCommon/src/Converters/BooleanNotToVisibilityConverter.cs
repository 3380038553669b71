/*
 * Maps a boolean to Visibility the inverse way, one way only. True hides the element but keeps its
 * layout space, and false or null shows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TordaNex.Controls.Common.Converters
{
    public class BooleanNotToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value != null && (bool)value) ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
