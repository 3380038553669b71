/*
 * Defines attached properties that scroll viewer styles can read: a scroll bar layout, an
 * inherited thumb size and a scroll bar background. It also holds a converter that turns the thumb
 * size into rounded thumb corners. The get and set methods are extension methods on any
 * DependencyObject.
 */
namespace TordaNex.Controls.Common {
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using TordaNex.Controls.Common.Converters;

    public static class ScrollViewerExt {
        public static readonly DependencyProperty ScrollViewerScrollBarLayoutProperty = DependencyProperty.RegisterAttached(
            "ScrollViewerScrollBarLayout",
            typeof(ScrollViewerScrollBarLayout),
            typeof(ScrollViewerExt),
            new FrameworkPropertyMetadata(ScrollViewerScrollBarLayout.RightBottom));

        public static ScrollViewerScrollBarLayout GetScrollViewerScrollBarLayout(this DependencyObject o)
        {
            return (ScrollViewerScrollBarLayout)o.GetValue(ScrollViewerScrollBarLayoutProperty);
        }

        public static void SetScrollViewerScrollBarLayout(this DependencyObject o, ScrollViewerScrollBarLayout value)
        {
            o.SetValue(ScrollViewerScrollBarLayoutProperty, value);
        }

        /// <summary>
        /// Inherits, so a value set on a container applies to every scroll bar below it unless
        /// overridden; the default is 8.
        /// </summary>
        public static readonly DependencyProperty ScrollBarThumbSizeProperty = DependencyProperty.RegisterAttached(
            "ScrollBarThumbSize",
            typeof(double),
            typeof(ScrollViewerExt),
            new FrameworkPropertyMetadata(8.0, FrameworkPropertyMetadataOptions.Inherits));

        public static double GetScrollBarThumbSize(this DependencyObject o)
        {
            return (double)o.GetValue(ScrollBarThumbSizeProperty);
        }

        public static void SetScrollBarThumbSize(this DependencyObject o, double value)
        {
            o.SetValue(ScrollBarThumbSizeProperty, value);
        }

        /// <summary>
        /// Radius is half the size minus 1, never below 0: 8 gives 3, and 2 or less gives 0. The
        /// incoming value is cast to double, so the source must be a double such as
        /// ScrollBarThumbSize.
        /// </summary>
        public static GeneralConverter ThumbSizeToThumbRoundingConverter { get; } = new GeneralConverter((o, t) => new CornerRadius(System.Math.Max((double)o / 2 - 1, 0)));

        public static readonly DependencyProperty ScrollBarBackgroundProperty = DependencyProperty.RegisterAttached(
            "ScrollBarBackground",
            typeof(Brush),
            typeof(ScrollViewerExt),
            new FrameworkPropertyMetadata(Brushes.Transparent));

        public static Brush GetScrollBarBackground(this DependencyObject o)
        {
            return (Brush)o.GetValue(ScrollBarBackgroundProperty);
        }

        public static void SetScrollBarBackground(this DependencyObject o, Brush value)
        {
            o.SetValue(ScrollBarBackgroundProperty, value);
        }
    }
}
