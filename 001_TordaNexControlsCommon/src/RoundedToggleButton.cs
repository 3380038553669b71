/*
 * ToggleButton counterpart of RoundedButton: it shares RoundedButton's CornerRadius, Bevel and
 * InternalForeground properties through AddOwner and adds a CheckedBackground brush. Each change
 * to CornerRadius, CheckedBackground or Bevel passes through a static callback to an instance
 * method that raises a bubbling routed event with the old and new values. InternalForeground is
 * bound one-way to the button's own Foreground at construction, then rebound to the Foreground of
 * the template's content Control when one named RoundedButton.ContentLabelName exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Data;

namespace TordaNex.Controls.Common
{
    public class RoundedToggleButton : ToggleButton
    {
        static RoundedToggleButton()
        {
            // Theme style is looked up by the RoundedToggleButton type; RoundedDropdownButton does
            // not override this and so inherits the same key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RoundedToggleButton), new FrameworkPropertyMetadata(typeof(RoundedToggleButton)));
        }

        /// <summary>
        /// AddOwner keeps the identity of RoundedButton.CornerRadiusProperty, itself Border's, so
        /// one property reference serves all these types. The metadata here gives this type its own
        /// default of 0, AffectsRender and its own callback.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            RoundedButton.CornerRadiusProperty.AddOwner(typeof(RoundedToggleButton), new FrameworkPropertyMetadata(new CornerRadius(0), FrameworkPropertyMetadataOptions.AffectsRender, OnCornerRadiusChanged));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// A routed event separate from RoundedButton.CornerRadiusChangedEvent despite the same
        /// name, because it is registered for this owner type. A handler added for one event
        /// identity does not receive the other.
        /// </summary>
        public static readonly RoutedEvent CornerRadiusChangedEvent = EventManager.RegisterRoutedEvent("CornerRadiusChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<CornerRadius>), typeof(RoundedToggleButton));

        public event RoutedPropertyChangedEventHandler<CornerRadius> CornerRadiusChanged
        {
            add { AddHandler(CornerRadiusChangedEvent, value); }
            remove { RemoveHandler(CornerRadiusChangedEvent, value); }
        }

        private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Example: setting CornerRadius from 0 to 8 raises CornerRadiusChanged with OldValue 0
            // and NewValue 8.
            RoundedToggleButton thumb = (RoundedToggleButton)d;
            RoutedPropertyChangedEventArgs<CornerRadius> e = new RoutedPropertyChangedEventArgs<CornerRadius>((CornerRadius)args.OldValue, (CornerRadius)args.NewValue, CornerRadiusChangedEvent);
            thumb.OnCornerRadiusChanged(e);
        }

        private void OnCornerRadiusChanged(RoutedPropertyChangedEventArgs<CornerRadius> args)
        {
            RaiseEvent(args);
        }



        /// <summary>
        /// Defaults to Transparent, with AffectsRender so a new brush forces a redraw.
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundProperty =
            DependencyProperty.Register("CheckedBackground", typeof(Brush), typeof(RoundedToggleButton), new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender, OnCheckedBackgroundChanged));

        public Brush CheckedBackground
        {
            get { return (Brush)GetValue(CheckedBackgroundProperty); }
            set { SetValue(CheckedBackgroundProperty, value); }
        }

        public static readonly RoutedEvent CheckedBackgroundChangedEvent = EventManager.RegisterRoutedEvent("CheckedBackgroundChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(RoundedToggleButton));

        public event RoutedPropertyChangedEventHandler<Brush> CheckedBackgroundChanged
        {
            add { AddHandler(CheckedBackgroundChangedEvent, value); }
            remove { RemoveHandler(CheckedBackgroundChangedEvent, value); }
        }

        private static void OnCheckedBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            RoundedToggleButton thumb = (RoundedToggleButton)d;
            // The old or new brush is null whenever a null brush was set, since the cast lets null
            // through.
            RoutedPropertyChangedEventArgs<Brush> e = new RoutedPropertyChangedEventArgs<Brush>((Brush)args.OldValue, (Brush)args.NewValue, CheckedBackgroundChangedEvent);
            thumb.OnCheckedBackgroundChanged(e);
        }

        private void OnCheckedBackgroundChanged(RoutedPropertyChangedEventArgs<Brush> args)
        {
            RaiseEvent(args);
        }


        /// <summary>
        /// Shares RoundedButton's Bevel property, with the same default of 0 and AffectsRender but
        /// its own callback, so code using RoundedButton.BevelProperty also reaches this type's
        /// Bevel.
        /// </summary>
        public static readonly DependencyProperty BevelProperty = RoundedButton.BevelProperty
            .AddOwner(typeof(RoundedToggleButton), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender, OnBevelChanged));
        
        public double Bevel
        {
            get { return (double)GetValue(BevelProperty); }
            set { SetValue(BevelProperty, value); }
        }

        public static readonly RoutedEvent BevelChangedEvent = EventManager.RegisterRoutedEvent("BevelChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(RoundedToggleButton));

        public event RoutedPropertyChangedEventHandler<double> BevelChanged
        {
            add { AddHandler(BevelChangedEvent, value); }
            remove { RemoveHandler(BevelChangedEvent, value); }
        }

        /// <summary>
        /// Example: raising Bevel from 0 to 2.5 raises BevelChanged with OldValue 0 and NewValue
        /// 2.5.
        /// </summary>
        private static void OnBevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            RoundedToggleButton thumb = (RoundedToggleButton)d;
            RoutedPropertyChangedEventArgs<double> e = new RoutedPropertyChangedEventArgs<double>((double)args.OldValue, (double)args.NewValue, BevelChangedEvent);
            thumb.OnBevelChanged(e);
        }

        private void OnBevelChanged(RoutedPropertyChangedEventArgs<double> args)
        {
            RaiseEvent(args);
        }

        /// <summary>
        /// Shared with RoundedButton; the metadata has no callback and no event, so the value comes
        /// only from the bindings in this class.
        /// </summary>
        public static readonly DependencyProperty InternalForegroundProperty =
            RoundedButton.InternalForegroundProperty
            .AddOwner(typeof(RoundedToggleButton), new FrameworkPropertyMetadata(null));

        public Brush InternalForeground
        {
            get { return (Brush)GetValue(InternalForegroundProperty); }
            set { SetValue(InternalForegroundProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Uses RoundedButton's name constant, so both buttons need the same content name in
            // their templates. Without a match, the constructor's binding to the button's own
            // Foreground stays.
            if (Template?.FindName(RoundedButton.ContentLabelName, this) is Control content)
            {
                SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
                {
                    Source = content,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
        }
        /// <summary>
        /// Bound at construction so that InternalForeground has a value before any template is
        /// applied, or when there is none; OnApplyTemplate may later replace this binding.
        /// </summary>
        public RoundedToggleButton()
        {
            SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
            {
                Source = this,
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }
    }
}
