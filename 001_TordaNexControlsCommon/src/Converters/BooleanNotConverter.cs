/*
 * Inverts a bound boolean for one-way WPF bindings. The shared Instance is created on first
 * access, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TordaNex.Controls.Common.Converters
{
    public class BooleanNotConverter : IValueConverter
    {
        private static BooleanNotConverter s_instance;
        public static BooleanNotConverter Instance => s_instance ?? (s_instance = new BooleanNotConverter());

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !((bool)value);
            }

            // Any input that is not a bool, including null, returns UnsetValue, so the binding
            // uses its fallback rather than a wrong value.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
