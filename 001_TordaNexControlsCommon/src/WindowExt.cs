/*
 * Registers a ShowCaption attached property, true by default, with static get and set methods; it
 * only stores the value, with no inheritance or change callback, so whatever reads it decides its
 * effect.
 */
using System.Windows;

namespace TordaNex.Controls.Common {
    public static class WindowExt {

        public static DependencyProperty ShowCaptionProperty = DependencyProperty.RegisterAttached(
            "ShowCaption",
            typeof(bool),
            typeof(WindowExt),
            new FrameworkPropertyMetadata(true));

        public static void SetShowCaption(System.Windows.DependencyObject o, bool value)
        {
            o.SetValue(WindowExt.ShowCaptionProperty, value);
        }

        public static bool GetShowCaption(System.Windows.DependencyObject o)
        {
            return (bool)o.GetValue(WindowExt.ShowCaptionProperty);
        }
    }
}
