/*
 * Builds a preview brush from three bound channel values for one-way multi-bindings. Red, green
 * and blue are read as doubles in that order. They give an opaque solid brush, or a fully
 * transparent black brush when any channel comes out as NaN.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Data;
using TordaNex.Utilities.Common.Math;

namespace TordaNex.Controls.Common.Converters
{
    public class ColorSRgbToPreviewBrush : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double r = ObjectConverter.ObjectToDouble(values[0]);
            double g = ObjectConverter.ObjectToDouble(values[1]);
            double b = ObjectConverter.ObjectToDouble(values[2]);

            double or = 0, og = 0, ob = 0, oa = 0;
            if (!DoubleUtil.IsNaN(r) && !DoubleUtil.IsNaN(g) && !DoubleUtil.IsNaN(b))
            {
                or = r;
                og = g;
                ob = b;
                oa = 1.0;
            }

            // Each channel is cast straight to byte, so values are expected in 0 to 255; for
            // example, 200.7 becomes 200.
            return new SolidColorBrush(Color.FromRgb((byte)or, (byte)og, (byte)ob))
            {
                Opacity = oa
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
