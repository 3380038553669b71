/*
 * Shifts a color's hue, saturation and value by fixed offsets, converting through HSV and back.
 * The same shift is applied to the colors inside solid brushes, gradient stops and gradient
 * brushes. ConvertBack applies the negated offsets.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace TordaNex.Controls.Common.Converters
{
    [ValueConversion(typeof(Color), typeof(Color))]
    public class HsvOffsetConverter : IValueConverter
    {
        public double OffsetH { get; set; }
        public double OffsetS { get; set; }
        public double OffsetV { get; set; }

        public HsvOffsetConverter()
        {
        }

        public HsvOffsetConverter(double offsetH, double offsetS, double offsetV)
        {
            OffsetH = offsetH;
            OffsetS = offsetS;
            OffsetV = offsetV;
        }

        /// <summary>
        /// Recurses by type: brushes and stops are unpacked into colors, converted, and rebuilt.
        /// </summary>
        private static object Convert(object value, double offsetH, double offsetS, double offsetV)
        {
            if (value == null) 
                return null;
            
            if (value is Color)
            {
                Color color = (Color)value;

                HsvColor hsv = ColorUtilities.ConvertRgbToHsv(color);
                // Each component is clamped, H into 0 to 360 and S and V into 0 to 100, so a shift
                // is not always reversible. For example, V 90 with OffsetV 20 becomes 100, and
                // ConvertBack then gives 80.
                hsv.H = Math.Max(Math.Min(hsv.H + offsetH, 360.0), 0.0);
                hsv.S = Math.Max(Math.Min(hsv.S + offsetS, 100.0), 0.0);
                hsv.V = Math.Max(Math.Min(hsv.V + offsetV, 100.0), 0.0);
                color = ColorUtilities.ConvertHsvToRgb(hsv);
                return color;
            }
            else if (value is SolidColorBrush)
            {
                SolidColorBrush brush = (SolidColorBrush)value;
                // The clone is changed instead of the source brush, which may be frozen or shared.
                // The frozen state is carried over.
                SolidColorBrush newBrush = brush.CloneCurrentValue();
                newBrush.Color = (Color)Convert(brush.Color, offsetH, offsetS, offsetV);
                if (brush.IsFrozen) 
                    newBrush.Freeze();
                return newBrush;
            }
            else if (value is GradientStop)
            {
                GradientStop gsOrig = (GradientStop)value;
                // The stop keeps its offset; only its color changes.
                return new GradientStop((Color)Convert(gsOrig.Color, offsetH, offsetS, offsetV), gsOrig.Offset);
            }
            else if (value is GradientBrush)
            {
                GradientBrush gbOrig = (GradientBrush)value;
                GradientBrush gbNew = gbOrig.CloneCurrentValue();
                // Every stop passes through the GradientStop branch into a new collection. All
                // other brush properties come from the clone.
                gbNew.GradientStops = new GradientStopCollection(gbOrig.GradientStops.Select(gs => (GradientStop)Convert(gs, offsetH, offsetS, offsetV)));
                if (gbOrig.IsFrozen) 
                    gbNew.Freeze();
                return gbNew;
            }
            else
            {
                // Any other type, including brushes that are neither solid nor gradient, throws
                // ArgumentException.
                throw new ArgumentException(string.Format("Can not invert colors in type {0}!", value.GetType()), nameof(value));
            }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, OffsetH, OffsetS, OffsetV);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, -OffsetH, -OffsetS, -OffsetV);
        }
    }
}
