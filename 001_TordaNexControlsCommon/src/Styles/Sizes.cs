/*
 * Central padding, corner radius and font constants for the controls, plus XAML markup extensions
 * that turn short size codes into Thickness and CornerRadius values. The small, extra-small and
 * big paddings and the GridLength properties are computed from NormalPadding on every read, so
 * setting NormalPadding rescales them all. The markup extensions copy those values when XAML
 * evaluates them, so later changes do not reach elements already built.
 */
using TordaNex.Controls.Common.Converters;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace TordaNex.Controls.Common.Styles
{
    public static class Sizes
    {
        /// <summary>
        /// Derived on each read: with the default NormalPadding of 10, small is 5, extra small is
        /// 2.5 and big is 20.
        /// </summary>
        public static double SmallPadding { get => NormalPadding / 2; }

        public static double ExtraSmallPadding { get => NormalPadding / 4; }

        public static double BigPadding { get => NormalPadding * 2; }

        public static double NormalCornerRadius { get; } = 5;

        public static double SmallCornerRadius { get; } = 2;

        public static double BigCornerRadius { get; } = 5 * 2;

        public static double BigTextFontSize { get; } = 20;

        public static double NormalTextFontSize { get; } = 14;

        public static double SmallTextFontSize { get; } = 12;

        public static double ExtraSmallTextFontSize { get; } = 10;

        public static double NormalPadding { get; set; } = 10;

        public static double NormalScrollBarThumbSize { get; set; } = 8;

        public static double BigScrollBarThumbSize { get; set; } = 16;

        public static double ExtraBigScrollBarThumbSize { get; set; } = 24;

        /// <summary>
        /// Creates a new pixel GridLength from the current padding on each read; BigGridLength is
        /// 20 by default.
        /// </summary>
        public static GridLength NormalGridLength { get => new GridLength(NormalPadding); }

        public static GridLength BigGridLength { get => new GridLength(BigPadding); }

        public static GridLength SmallGridLength { get => new GridLength(SmallPadding); }

        public static GridLength ExtraSmallGridLength { get => new GridLength(ExtraSmallPadding); }

        public static double BackgroundBorderCornerRadiusV { get; } = 0;

        public static double GroupBorderCornerRadiusV { get; } = 5;

        public static double SmallElementCornerRadiusV { get; } = 2;

        /// <summary>
        /// Evaluates to 10 because static initializers run in declaration order, so
        /// GroupBorderCornerRadiusV is already 5 at this point.
        /// </summary>
        public static double BigElementCornerRadiusV { get; } = 2 * GroupBorderCornerRadiusV;

        public static string NormalFontFamilyName { get; } = "Noto Sans";

        public static FontFamily NormalFontFamily { get; } = new FontFamily(NormalFontFamilyName);

        /// <summary>
        /// Glyphs that Noto Sans cannot supply fall back to Verdana.
        /// </summary>
        public static Typeface NormalTypeFace { get; } = new Typeface(NormalFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, new FontFamily("Verdana"));

        /// <summary>
        /// Shrinks a corner radius by a margin so an inner rounded border fits inside an outer one.
        /// The first two values may come in either order, told apart by whether the first is a
        /// Thickness. Each corner loses the larger of its two adjacent margin sides and never goes
        /// below zero. Example: radius 10 with left 2 and top 4 gives a top-left corner of 10 - 4 =
        /// 6, and a margin of 12 gives 0.
        /// </summary>
        public static IMultiValueConverter CornerRadiusAndMarginToCornerRadiusConverter { get; } = new GeneralMultiConverter((oa, t) =>
        {
            CornerRadius cr;
            Thickness margin;
            object a = oa[0];
            if (a is Thickness)
            {
                margin = (Thickness)a;
                cr = (CornerRadius)oa[1];
            }
            else
            {
                cr = (CornerRadius)oa[0];
                margin = (Thickness)oa[1];
            }
            cr.TopRight = Math.Max(0, cr.TopRight - Math.Max(margin.Top, margin.Right));
            cr.TopLeft = Math.Max(0, cr.TopLeft - Math.Max(margin.Top, margin.Left));
            cr.BottomRight = Math.Max(0, cr.BottomRight - Math.Max(margin.Bottom, margin.Right));
            cr.BottomLeft = Math.Max(0, cr.BottomLeft - Math.Max(margin.Bottom, margin.Left));
            return cr;
        });
    }

    /// <summary>
    /// Produces a Thickness in left, top, right, bottom order. The one-argument form is uniform and
    /// the two-argument form repeats the horizontal and vertical values.
    /// </summary>
    [ContentProperty("Format")]
    [MarkupExtensionReturnType(typeof(Thickness))]
    public sealed class CorporateDesignMargin : MarkupExtension
    {
        public CorporateDesignMargin()
        {
        }

        public CorporateDesignMargin(string uniform)
            : this(uniform, uniform, uniform, uniform)
        {
        }

        public CorporateDesignMargin(string x, string y)
            : this(x, y, x, y)
        {
        }

        public CorporateDesignMargin(string left, string top, string right, string bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        [ConstructorArgument("left")]
        public string Left { get; set; }

        [ConstructorArgument("top")]
        public string Top { get; set; }

        [ConstructorArgument("right")]
        public string Right { get; set; }

        [ConstructorArgument("bottom")]
        public string Bottom { get; set; }

        /// <summary>
        /// Case and surrounding spaces are ignored. The codes n, s, xs and b pick a padding, and a
        /// trailing 2 halves it, so by default "s2" is 2.5 and "b2" is 10. Anything else must parse
        /// as an invariant-culture number such as "3.5". A null side throws, so all four must be
        /// set when the parameterless constructor is used.
        /// </summary>
        private double Parse(string singleFormat)
        {
            switch (singleFormat?.Trim().ToLowerInvariant() ?? throw new ArgumentNullException(nameof(singleFormat)))
            {
                case "n":
                    return Sizes.NormalPadding;
                case "n2":
                    return Sizes.NormalPadding / 2;
                case "s":
                    return Sizes.SmallPadding;
                case "s2":
                    return Sizes.SmallPadding / 2;
                case "xs":
                    return Sizes.ExtraSmallPadding;
                case "xs2":
                    return Sizes.ExtraSmallPadding / 2;
                case "b":
                    return Sizes.BigPadding;
                case "b2":
                    return Sizes.BigPadding / 2;
                default:
                    return double.Parse(singleFormat, CultureInfo.InvariantCulture);
            }
        }

        private Thickness CreateValue(double a, double b, double c, double d)
            => new Thickness(a, b, c, d);

        /// <summary>
        /// Parsed on each evaluation, so the result follows whatever NormalPadding is at that
        /// moment.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return CreateValue(Parse(Left), Parse(Top), Parse(Right), Parse(Bottom));
        }
    }

    /// <summary>
    /// The two-argument form gives both top corners the first value and both bottom corners the
    /// second. The four values go to the CornerRadius constructor in top-left, top-right,
    /// bottom-right, bottom-left order.
    /// </summary>
    [ContentProperty("Format")]
    [MarkupExtensionReturnType(typeof(CornerRadius))]
    public sealed class CorporateDesignRadius : MarkupExtension
    {
        public CorporateDesignRadius()
        {
        }

        public CorporateDesignRadius(string uniform)
            : this(uniform, uniform, uniform, uniform)
        {
        }

        public CorporateDesignRadius(string top, string bottom)
            : this(top, top, bottom, bottom)
        {
        }

        public CorporateDesignRadius(string topLeft, string topRight, string bottomRight, string bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }

        [ConstructorArgument("topRight")]
        public string TopRight { get; set; }

        [ConstructorArgument("topLeft")]
        public string TopLeft { get; set; }

        [ConstructorArgument("bottomLeft")]
        public string BottomLeft { get; set; }

        [ConstructorArgument("bottomRight")]
        public string BottomRight { get; set; }

        /// <summary>
        /// Only n, s and b are codes here, giving 5, 2 and 10. Other text is parsed as an
        /// invariant-culture number, and null throws.
        /// </summary>
        private double Parse(string singleFormat)
        {
            switch (singleFormat?.Trim().ToLowerInvariant() ?? throw new ArgumentNullException(nameof(singleFormat)))
            {
                case "n":
                    return Sizes.NormalCornerRadius;
                case "s":
                    return Sizes.SmallCornerRadius;
                case "b":
                    return Sizes.BigCornerRadius;
                default:
                    return double.Parse(singleFormat, CultureInfo.InvariantCulture);
            }
        }

        private CornerRadius CreateValue(double a, double b, double c, double d)
            => new CornerRadius(a, b, c, d);

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return CreateValue(Parse(TopLeft), Parse(TopRight), Parse(BottomRight), Parse(BottomLeft));
        }
    }

    /// <summary>
    /// Replaceable converters for button hover and checked colours. By default both are built with
    /// identical arguments.
    /// </summary>
    public static class ThemeColors
    {
        public static IValueConverter ButtonMouseOverColorConverter { get; set; } = new Converters.HsvOffsetConverter(0, 2, -6.7);
        public static IValueConverter ButtonCheckedColorConverter { get; set; } = new Converters.HsvOffsetConverter(0, 2, -6.7);
    }
}
