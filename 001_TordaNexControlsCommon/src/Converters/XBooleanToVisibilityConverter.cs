/*
 * Provides shared BooleanToVisibilityConverter instances: a normal one and an inverse one that
 * flips the standard results.
 */
using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Controls.Common.Converters
{
    public static class XBooleanToVisibilityConverter
    {
        /// <summary>
        /// ThreadStatic: each thread lazily builds its own converter on first access, so no locking
        /// is needed.
        /// </summary>
        [System.ThreadStatic]
        private static BooleanToVisibilityConverter? s_booleanToVisibilityConverter;

        [System.ThreadStatic]
        private static GeneralConverter? s_inverseBooleanToVisibilityConverter;

        public static BooleanToVisibilityConverter Instance
        {
            get
            {
                if (s_booleanToVisibilityConverter == null)
                    s_booleanToVisibilityConverter = new BooleanToVisibilityConverter();
                return s_booleanToVisibilityConverter;
            }
        }

        public static GeneralConverter InverseInstance
        {
            get
            {
                if (s_inverseBooleanToVisibilityConverter == null)
                    s_inverseBooleanToVisibilityConverter = new GeneralConverter((value, targetType, parameter, culture) =>
                    {
                        // Inverts the standard result. True gives Visible, which becomes
                        // Collapsed; false gives Collapsed, which becomes Visible. Results that
                        // are not a Visibility pass through.
                        object? res = Instance.Convert(value, targetType, parameter, culture);
                        if (res is Visibility visibility)
                            return visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                        return res;
                    }, (value, targetType, parameter, culture) =>
                    {
                        // Back conversion negates the standard bool, so Collapsed yields true.
                        // Results that are not a bool are returned unchanged.
                        object? res = Instance.ConvertBack(value, targetType, parameter, culture);
                        if (res is bool b)
                            return !b;
                        return res;
                    });
                return s_inverseBooleanToVisibilityConverter;
            }
        }
    }
}
