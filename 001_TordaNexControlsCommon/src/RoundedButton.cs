/*
 * Button with a corner radius, a bevel depth and an InternalForeground brush for its template.
 * Each CornerRadius or Bevel change goes through a static callback to an instance method that
 * raises a bubbling routed event with the old and new values. InternalForeground is kept by a
 * one-way binding, first to the button's own Foreground and, once a template holding a Control
 * named by ContentLabelName is applied, to that control's Foreground instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace TordaNex.Controls.Common
{
    public class RoundedButton : Button
    {
        static RoundedButton()
        {
            // Makes WPF look up the theme style keyed by the RoundedButton type instead of
            // Button's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RoundedButton), new FrameworkPropertyMetadata(typeof(RoundedButton)));
        }
        public RoundedButton()
        {
            // Until a template is applied, InternalForeground mirrors the button's own Foreground.
            // OnApplyTemplate may replace this binding.
            SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
            {
                Source = this,
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }
        /// <summary>
        /// Name the template's content Control must carry for InternalForeground to be rebound;
        /// RoundedToggleButton uses this constant too.
        /// </summary>
        public readonly static string ContentLabelName = "contentLabel";
        /// <summary>
        /// Reuses Border's CornerRadius property identity rather than registering a new one, with a
        /// default of 0 and AffectsRender, so a change forces a redraw.
        /// </summary>
        public readonly static DependencyProperty CornerRadiusProperty =
            Border.CornerRadiusProperty.AddOwner(typeof(RoundedButton), new FrameworkPropertyMetadata(new CornerRadius(0), FrameworkPropertyMetadataOptions.AffectsRender, OnCornerRadiusChanged));


        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public readonly static RoutedEvent CornerRadiusChangedEvent = EventManager.RegisterRoutedEvent("CornerRadiusChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<CornerRadius>), typeof(RoundedButton));

        public event RoutedPropertyChangedEventHandler<CornerRadius> CornerRadiusChanged
        {
            add { AddHandler(CornerRadiusChangedEvent, value); }
            remove { RemoveHandler(CornerRadiusChangedEvent, value); }
        }

        /// <summary>
        /// Static callback required by the metadata: it turns the change into typed routed event
        /// args, so a change from 0 to a uniform 4 yields OldValue 0 and NewValue 4, then hands
        /// them to the instance method.
        /// </summary>
        private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            RoundedButton thumb = (RoundedButton)d;
            RoutedPropertyChangedEventArgs<CornerRadius> e = new RoutedPropertyChangedEventArgs<CornerRadius>((CornerRadius)args.OldValue, (CornerRadius)args.NewValue, CornerRadiusChangedEvent);
            thumb.OnCornerRadiusChanged(e);
        }

        private void OnCornerRadiusChanged(RoutedPropertyChangedEventArgs<CornerRadius> args)
        {
            RaiseEvent(args);
        }


        /// <summary>
        /// Registered here with a default of 0 and AffectsRender; RoundedToggleButton shares it
        /// through AddOwner.
        /// </summary>
        public readonly static DependencyProperty BevelProperty =
            DependencyProperty.Register("Bevel", typeof(double), typeof(RoundedButton), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender, OnBevelChanged));

        public double Bevel
        {
            get { return (double)GetValue(BevelProperty); }
            set { SetValue(BevelProperty, value); }
        }

        public readonly static RoutedEvent BevelChangedEvent = EventManager.RegisterRoutedEvent("BevelChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(RoundedButton));

        public event RoutedPropertyChangedEventHandler<double> BevelChanged
        {
            add { AddHandler(BevelChangedEvent, value); }
            remove { RemoveHandler(BevelChangedEvent, value); }
        }

        private static void OnBevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            RoundedButton thumb = (RoundedButton)d;
            RoutedPropertyChangedEventArgs<double> e = new RoutedPropertyChangedEventArgs<double>((double)args.OldValue, (double)args.NewValue, BevelChangedEvent);
            thumb.OnBevelChanged(e);
        }

        private void OnBevelChanged(RoutedPropertyChangedEventArgs<double> args)
        {
            RaiseEvent(args);
        }

        /// <summary>
        /// Has no callback or event; its value comes from the bindings set in the constructor and
        /// OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty InternalForegroundProperty =
           DependencyProperty.Register("InternalForeground", typeof(Brush), typeof(RoundedButton), new FrameworkPropertyMetadata(null));

        public Brush InternalForeground
        {
            get { return (Brush)GetValue(InternalForegroundProperty); }
            set { SetValue(InternalForegroundProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Without a template or a Control of that name, the constructor's binding stays;
            // otherwise SetBinding replaces it.
            if (Template?.FindName(ContentLabelName, this) is Control content)
            {
                SetBinding(InternalForegroundProperty, new Binding(nameof(Foreground))
                {
                    Source = content,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

             }
        }
    }
}
