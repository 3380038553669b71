using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TordaNex.Utilities.Common.Wpf
{
    /// <summary>
    /// Contains useful extension methods for <see cref="ScrollViewer"/> type.
    /// </summary>
    public static class XScrollViewer
    {
        private static readonly PropertyInfo? g_scrollInfoProperty;
        private static readonly PropertyInfo? g_handlesMouseWheelScrollingProperty;

        /// <summary>
        /// The reflected internal properties are looked up once. A failure leaves null, and the
        /// scroll helpers then do nothing and return false.
        /// </summary>
        static XScrollViewer()
        {
            // Try get internal ScrollInfo property.
            try
            {
                g_scrollInfoProperty = typeof(ScrollViewer).GetProperty("ScrollInfo", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            catch
            {
                g_scrollInfoProperty = null;
            }
            // Try get internal HandlesMouseWheelScrolling property
            try
            {
                g_handlesMouseWheelScrollingProperty = typeof(ScrollViewer).GetProperty("HandlesMouseWheelScrolling", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            catch
            {
                g_handlesMouseWheelScrollingProperty = null;
            }
        }

        /// <summary>
        /// Return internal <see cref="IScrollInfo"/> used for scrolling.
        /// </summary>
        public static IScrollInfo? GetScrollInfo(this ScrollViewer sc)
        {
            if (g_scrollInfoProperty == null)
                return null;
            // A viewer whose template has not created its scroll presenter can give null here.
            return g_scrollInfoProperty.GetValue(sc, null) as IScrollInfo;
        }

        /// <summary>
        /// Handles the mousewheel and alters the horizontal or vertical scroll position depending on the modifiers.
        /// If exactly <paramref name="topTownModifier"/> or <paramref name="leftRightModifier"/> is down and the <paramref name="sc"/> has a valid ScrollInfo, it will scroll.
        /// </summary>
        /// <param name="sc">The scroll viewer to scroll.</param>
        /// <param name="topTownModifier">The modifier that needs to be pressed to scroll vertically.</param>
        /// <param name="leftRightModifier">The modifier that needs to be pressed to scroll horizontally.</param>
        /// <param name="args">The original event args.</param>
        /// <param name="setHandled">Whether this method also changes the passed event arguments <see cref="MouseWheelEventArgs.Handled"/> property.</param>
        /// <returns>True if the scroll position have been changed; otherwise, false.</returns>
        /// <example>
        /// <code>
        /// var scrollViewer = new ScrollViewer();
        /// //   Handle Shift vertically, Alt horizontally. Set the Handled property of MouseWheelEventArgs when scrolled.
        /// scrollViewer.HandleMouseWheel(ModifierKeys.Shift, ModifierKeys.Alt, args);
        /// </code>
        /// </example>
        public static bool HandleMouseWheel(this ScrollViewer sc, ModifierKeys topTownModifier, ModifierKeys leftRightModifier, MouseWheelEventArgs args, bool setHandled = true)
        {
            // Exclusive matching means that, for example, Shift+Ctrl does not trigger a Shift-only
            // binding. The vertical check runs first, so when both modifiers are equal, vertical
            // scrolling wins.
            if (XKeyboard.IsModifierSet(topTownModifier, true))
            {
                var si = GetScrollInfo(sc);
                if (si != null)
                {
                    // A zero Delta counts as scrolling up or left.
                    if (args.Delta >= 0)
                        si.MouseWheelUp();
                    else
                        si.MouseWheelDown();
                    if (setHandled)
                        args.Handled = true;
                    return true;
                }
            }
            if (XKeyboard.IsModifierSet(leftRightModifier, true))
            {
                var si = GetScrollInfo(sc);
                if (si != null)
                {
                    if (args.Delta >= 0)
                        si.MouseWheelLeft();
                    else
                        si.MouseWheelRight();
                    if (setHandled)
                        args.Handled = true;
                    return true;
                }
            }
            return false;
        }
    }
}
