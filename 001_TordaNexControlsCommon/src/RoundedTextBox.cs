/*
 * Adds a CornerRadius dependency property to the text box for its template to use. Each change to
 * it becomes a bubbling CornerRadiusChanged routed event that carries the old and new radius.
 */
using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Controls.Common
{
    public class RoundedTextBox : TextBox
    {
        /// <summary>
        /// Defaults to a zero radius on every corner. AffectsRender makes any change redraw the
        /// control.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius),
                typeof(CornerRadius),
                typeof(RoundedTextBox),
                new FrameworkPropertyMetadata(new CornerRadius(0.0), FrameworkPropertyMetadataOptions.AffectsRender, OnCornerRadiusChanged));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public static readonly RoutedEvent CornerRadiusChangedEvent =
            EventManager.RegisterRoutedEvent(
                "CornerRadiusChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<CornerRadius>),
                typeof(RoundedTextBox));

        public event RoutedPropertyChangedEventHandler<CornerRadius> CornerRadiusChanged
        {
            add { this.AddHandler(CornerRadiusChangedEvent, value); }
            remove { this.RemoveHandler(CornerRadiusChangedEvent, value); }
        }

        private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // The static callback casts to the instance and passes on the old and new values, so
            // handlers on ancestors can react without reading the property again.
            RoundedTextBox control = (RoundedTextBox)d;
            RoutedPropertyChangedEventArgs<CornerRadius> newArgs =
                new RoutedPropertyChangedEventArgs<CornerRadius>(
                    (CornerRadius)args.OldValue, (CornerRadius)args.NewValue, CornerRadiusChangedEvent);
            control.OnCornerRadiusChanged(newArgs);
        }

        private void OnCornerRadiusChanged(RoutedPropertyChangedEventArgs<CornerRadius> args)
        {
            // RaiseEvent uses the event stored in the args, and routing starts at this control.
            RaiseEvent(args);
        }
    }
}
