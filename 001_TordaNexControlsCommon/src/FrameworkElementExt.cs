/*
 * Provides a stored corner-radius attached property and a fixed set of value converters that copy
 * a CornerRadius or Thickness while setting chosen corners or sides to zero. Each converter name
 * lists four positions in order: top-left, top-right, bottom-right, bottom-left for corners, and
 * left, top, right, bottom for sides. An O marks a position that is forced to zero. Every
 * converter forwards its input to ApplyCornerRadius or ApplyThickness with the matching flags.
 */
using TordaNex.Controls.Common.Converters;
using System.Windows;
using System.Windows.Data;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// All members are static; because the converters are static properties, markup can reference
    /// them through x:Static.
    /// </summary>
    public static class FrameworkElementExt
    {
        #region XCornerRadius
        /// <summary>
        /// Has no change callback; it only stores a CornerRadius, which defaults to 0 on every
        /// corner, for templates or bindings to read.
        /// </summary>
        public static DependencyProperty XCornerRadiusProperty =
            DependencyProperty.RegisterAttached
            (
                "XCornerRadius",
                typeof(CornerRadius),
                typeof(FrameworkElementExt),
                new FrameworkPropertyMetadata(new CornerRadius(0))
            );

        public static void SetXCornerRadius(DependencyObject o, CornerRadius value) => o.SetValue(XCornerRadiusProperty, value);
        public static CornerRadius GetXCornerRadius(DependencyObject o) => (CornerRadius)o.GetValue(XCornerRadiusProperty);
        #endregion

        #region Converters
        /// <summary>
        /// Each property is initialized once, so every get returns the same converter instance.
        /// There are fifteen corner combinations, and the one that zeroes all four is absent.
        /// Example: CornerRadius(4,6,8,10) through TL_O_BR_O gives (4,0,8,0).
        /// </summary>
        public static IValueConverter TL_TR_BR_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, true, true, true));
        public static IValueConverter TL_TR_BR_O { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, true, true, false));
        public static IValueConverter TL_TR_O_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, true, false, true));
        public static IValueConverter TL_TR_O_O { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, true, false, false));
        public static IValueConverter TL_O_BR_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, false, true, true));
        public static IValueConverter TL_O_BR_O { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, false, true, false));
        public static IValueConverter TL_O_O_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, false, false, true));
        public static IValueConverter TL_O_O_O { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, true, false, false, false));

        public static IValueConverter O_TR_BR_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, false, true, true, true));
        public static IValueConverter O_TR_BR_O { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, false, true, true, false));
        public static IValueConverter O_TR_O_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, false, true, false, true));
        public static IValueConverter O_TR_O_O { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, false, true, false, false));
        public static IValueConverter O_O_BR_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, false, false, true, true));
        public static IValueConverter O_O_BR_O { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, false, false, true, false));
        public static IValueConverter O_O_O_BL { get; } = new GeneralConverter((o, t) => ApplyCornerRadius(o, false, false, false, true));

        /// <summary>
        /// There are fifteen side combinations, again without the one that zeroes every side.
        /// Example: Thickness(1,2,3,4) through O_T_O_B gives (0,2,0,4).
        /// </summary>
        public static IValueConverter L_T_R_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, true, true, true));
        public static IValueConverter L_T_R_O { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, true, true, false));
        public static IValueConverter L_T_O_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, true, false, true));
        public static IValueConverter L_T_O_O { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, true, false, false));
        public static IValueConverter L_O_R_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, false, true, true));
        public static IValueConverter L_O_R_O { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, false, true, false));
        public static IValueConverter L_O_O_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, false, false, true));
        public static IValueConverter L_O_O_O { get; } = new GeneralConverter((o, t) => ApplyThickness(o, true, false, false, false));

        public static IValueConverter O_T_R_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, false, true, true, true));
        public static IValueConverter O_T_R_O { get; } = new GeneralConverter((o, t) => ApplyThickness(o, false, true, true, false));
        public static IValueConverter O_T_O_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, false, true, false, true));
        public static IValueConverter O_T_O_O { get; } = new GeneralConverter((o, t) => ApplyThickness(o, false, true, false, false));
        public static IValueConverter O_O_R_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, false, false, true, true));
        public static IValueConverter O_O_R_O { get; } = new GeneralConverter((o, t) => ApplyThickness(o, false, false, true, false));
        public static IValueConverter O_O_O_B { get; } = new GeneralConverter((o, t) => ApplyThickness(o, false, false, false, true));
        #endregion


        #region Helper methods
        /// <summary>
        /// The incoming value must be a boxed CornerRadius. Any other type makes the unboxing cast
        /// throw InvalidCastException, and null makes it throw NullReferenceException. A false flag
        /// sets its corner to 0, and a true flag copies the corner unchanged.
        /// </summary>
        private static CornerRadius ApplyCornerRadius(object o, bool tl, bool tr, bool br, bool bl)
        {
            var radius = (CornerRadius)o;
            return new CornerRadius(
                tl ? radius.TopLeft : 0,
                tr ? radius.TopRight : 0,
                br ? radius.BottomRight : 0,
                bl ? radius.BottomLeft : 0);
        }

        /// <summary>
        /// The same rules apply to Thickness: the unboxing cast throws on null or on any other
        /// type, and each false flag sets its side to 0.
        /// </summary>
        private static Thickness ApplyThickness(object o, bool l, bool t, bool r, bool b)
        {
            var thickness = (Thickness)o;
            return new Thickness(
                l ? thickness.Left : 0,
                t ? thickness.Top : 0,
                r ? thickness.Right : 0,
                b ? thickness.Bottom : 0
            );
        }
        #endregion
    }
}
