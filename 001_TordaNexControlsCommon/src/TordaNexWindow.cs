/*
 * Provides a Window subclass that takes its style from a packaged resource dictionary. It exposes
 * minimize, maximize/restore and close as ICommand properties for that style to bind to. The
 * constructor must merge the dictionary, create the commands and then assign the style, in that
 * order. Closing goes through SafeClose, which reads Window's private _isClosing field by
 * reflection so that Close is not called again while a close is already under way.
 */
using TordaNex.Controls.Common.Commands;
using TordaNex.Utilities.Common;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace TordaNex.Controls.Common
{
    public class TordaNexWindow : Window
    {
        /// <summary>
        /// The commands are dependency properties so that template bindings update if they are
        /// replaced; they default to null until the constructor assigns them.
        /// </summary>
        public static readonly DependencyProperty MinimizeCmdProperty =
            DependencyProperty.Register("MinimizeCmd", typeof(ICommand), typeof(TordaNexWindow), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty MaximizeCmdProperty =
            DependencyProperty.Register("MaximizeCmd", typeof(ICommand), typeof(TordaNexWindow), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CloseCmdProperty =
            DependencyProperty.Register("CloseCmd", typeof(ICommand), typeof(TordaNexWindow), new FrameworkPropertyMetadata(null));

        public TordaNexWindow()
        {
            // The style dictionary must be merged before line 43 reads TordaNex_WindowStyle from
            // Resources. Otherwise the lookup finds nothing.
            Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = XUri.MakePackUri("Styles/WindowStyle.xaml", typeof(TordaNexWindow)) });
            // Routing through SafeClose means invoking the command while the window is already
            // closing, for example from a Closing handler, does not call Close a second time.
            CloseCmd = new RelayCommand(() =>
            {
                SafeClose(this);
            });

            MinimizeCmd = new RelayCommand(() =>
            {
                WindowState = System.Windows.WindowState.Minimized;
            });

            MaximizeCmd = new RelayCommand(() =>
            {
                // Acts as a toggle: Maximized becomes Normal, and any other state, including
                // Minimized, becomes Maximized.
                WindowState = WindowState == System.Windows.WindowState.Maximized ? System.Windows.WindowState.Normal : System.Windows.WindowState.Maximized;
            });

            Style = (Style)Resources["TordaNex_WindowStyle"];
        }

        /// <summary>
        /// If the private field is missing or is no longer a bool, this throws
        /// NotImplementedException rather than guessing, so a change in Window's internals surfaces
        /// immediately instead of silently allowing a second close.
        /// </summary>
        public static bool IsClosing(Window w)
        {
            FieldInfo fi = typeof(Window).GetField("_isClosing", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fi == null)
                throw new NotImplementedException("_isClosing is not available!");
            var val = fi.GetValue(w);
            if (val is bool isClosing)
                return isClosing;
            else
                throw new NotImplementedException($"Value type of _isClosing ({val}) has changed to {val?.GetType()}.");
        }

        /// <summary>
        /// A null window is ignored, while exceptions from IsClosing propagate to the caller.
        /// </summary>
        public static void SafeClose(Window w)
        {
            if (w == null)
                return;

            if (!IsClosing(w))
                w.Close();
        }

        public ICommand MinimizeCmd { get => (ICommand)GetValue(MinimizeCmdProperty); set => SetValue(MinimizeCmdProperty, value); }
        public ICommand MaximizeCmd { get => (ICommand)GetValue(MaximizeCmdProperty); set => SetValue(MaximizeCmdProperty, value); }
        public ICommand CloseCmd { get => (ICommand)GetValue(CloseCmdProperty); set => SetValue(CloseCmdProperty, value); }
    }
}
