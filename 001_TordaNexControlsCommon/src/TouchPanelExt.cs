/*
 * Switches the on-screen keyboard on or off for text boxes through an inherited attached mode. A
 * mode change runs the callback for the element and each descendant that inherits the new value.
 * The callback sets the read-only IsTouchPanelControlled flag, records the mode and flag in static
 * boxes, and adds or removes focus and key handlers on text boxes. Those handlers show the
 * keyboard on focus and stop it on focus loss or Enter, all through one shared controller.
 */
namespace TordaNex.Controls.Common {
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;

    public static class TouchPanelExt {
        private static void OnTouchPanelControlModeChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Only Off and On are handled; other values throw. TouchPanelModeBindingReference
            // holds the mode set last on any element, and elements bound with
            // BindToStaticTouchPanelMode read its Value.
            TouchPanelControlMode mode = (TouchPanelControlMode)e.NewValue;
            TouchPanelModeBindingReference.Value = mode;
            bool isControlled;
            switch (mode) {
                case TouchPanelControlMode.Off:
                    isControlled = false;
                    break;
                case TouchPanelControlMode.On:
                    isControlled = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            SetIsTouchPanelControlled(d, isControlled);
            IsTouchPanelControlledBindingReference.Value = isControlled;
            RegisterObject(d, mode);
        }

        public static void BindToStaticTouchPanelMode(this FrameworkElement o)
        {
            Binding binding = new Binding("Value") {
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Source = TouchPanelModeBindingReference
            };
            o.SetBinding(TouchPanelControlModeProperty, binding);
        }

        public static TouchPanelControlMode GetTouchPanelControlMode(this DependencyObject o)
        {
            return (TouchPanelControlMode)o.GetValue(TouchPanelControlModeProperty);
        }

        public static void SetTouchPanelControlMode(this DependencyObject o, TouchPanelControlMode value)
        {
            o.SetValue(TouchPanelControlModeProperty, value);
        }

        public static readonly DependencyProperty TouchPanelControlModeProperty = DependencyProperty.RegisterAttached(
            "TouchPanelControlMode",
            typeof(TouchPanelControlMode),
            typeof(TouchPanelExt),
            new FrameworkPropertyMetadata(
                TouchPanelControlMode.Off,
                FrameworkPropertyMetadataOptions.Inherits,
                OnTouchPanelControlModeChanged));
        public static ValueBox<TouchPanelControlMode> TouchPanelModeBindingReference { get; } = new ValueBox<TouchPanelControlMode>();

        private static void RegisterObject(DependencyObject o, TouchPanelControlMode isControlled)
        {
            TextBoxBase textBox = o as TextBoxBase;
            if (textBox == null) {
                return;
            }
            if (isControlled != TouchPanelControlMode.Off) {
                textBox.PreviewKeyDown += TextBoxPreviewKeyDown;
                textBox.GotFocus += TextBoxGotFocus;
                textBox.LostFocus += TextBoxLostFocus;
            }
            else {
                // Removing handlers that were never added has no effect, so switching to Off is
                // harmless for a box that was never On.
                textBox.PreviewKeyDown -= TextBoxPreviewKeyDown;
                textBox.GotFocus -= TextBoxGotFocus;
                textBox.LostFocus -= TextBoxLostFocus;
            }
        }

        private static void TextBoxPreviewKeyDown(
            object sender,
            KeyEventArgs e)
        {
            TextBoxBase textBox = sender as TextBoxBase;
            if (textBox == null) {
                return;
            }
            // PreviewKeyDown runs before the box's own handling; Enter in a single-line box is
            // marked handled only if a stop was actually queued, otherwise it reaches the box as
            // usual.
            if ((e.Key == Key.Return) && !textBox.AcceptsReturn && StopScreenKeyboard()) {
                e.Handled = true;
            }
        }

        public static readonly DependencyPropertyKey IsTouchPanelControlledPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "IsTouchPanelControlled",
            typeof(bool),
            typeof(TouchPanelExt),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static DependencyProperty IsTouchPanelControlledProperty = IsTouchPanelControlledPropertyKey.DependencyProperty;

        public static bool GetIsTouchPanelControlled(this DependencyObject o)
        {
            return (bool)o.GetValue(IsTouchPanelControlledPropertyKey.DependencyProperty);
        }

        private static void SetIsTouchPanelControlled(this DependencyObject o, bool value)
        {
            o.SetValue(IsTouchPanelControlledPropertyKey, value);
        }

        public static ValueBox<bool> IsTouchPanelControlledBindingReference { get; } = new ValueBox<bool>();

        private static void TextBoxGotFocus(
            object sender,
            RoutedEventArgs e)
        {
            TextBoxBase textBox = sender as TextBoxBase;
            if (textBox == null) {
                return;
            }
            // Off, or On with a read-only box, shows nothing; other mode values throw.
            switch (textBox.GetTouchPanelControlMode()) {
                case TouchPanelControlMode.Off:
                    return;
                case TouchPanelControlMode.On:
                    if (textBox.IsReadOnly) {
                        return;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            if (textBox.IsLoaded) {
                g_controller.ShowKeyboard(textBox);
            }
            else {
                // A box focused before it is loaded has no screen position yet, so showing waits
                // for Loaded and happens only if it is still focused. The handler removes itself
                // on its first run; it is declared null first so the lambda can refer to itself.
                RoutedEventHandler loadedHandler = null;
                loadedHandler = (s, a) => {
                    if (textBox.IsFocused) {
                        g_controller.ShowKeyboard(textBox);
                    }
                    textBox.Loaded -= loadedHandler;
                };
                textBox.Loaded += loadedHandler;
            }
        }

        /// <summary>
        /// One controller for all text boxes, so they share a single tracked keyboard and stop
        /// flag.
        /// </summary>
        private static readonly OnScreenKeyboardController g_controller = new OnScreenKeyboardController();

        private static void TextBoxLostFocus(
            object sender,
            RoutedEventArgs e)
        {
            // When focus moves straight to another controlled box, its ShowKeyboard clears the
            // stop flag, which can make this queued stop return early and keep the keyboard open.
            StopScreenKeyboard();
        }

        public static bool StopScreenKeyboard()
        {
            return g_controller.StopScreenKeyboard();
        }
    }
}
