/*
 * Draws a ring of rounded stripes whose colours fade from ColorFrom towards ColorTo, and turns it
 * in whole-stripe steps. OnApplyTemplate binds the template's PART_image source to a converter
 * that builds a frozen DrawingImage from the stripe properties. It also gives the image a
 * RotateTransform whose angle is computed from Progress and StripeNumber. Loaded starts a
 * forever-repeating 0-to-1 animation of Progress over Duration, and Unloaded removes it. Changing
 * Duration restarts a running animation and raises the bubbling DurationChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TordaNex.Controls.Common
{
    public sealed class BusyAnimationControl : Control
    {
        /// <summary>
        /// Count of stripes in the ring, and also the count of rotation steps per cycle. Zero or
        /// less draws only the background disc, with no rotation.
        /// </summary>
        public static readonly DependencyProperty StripeNumberProperty =
           DependencyProperty.Register(nameof(StripeNumber), typeof(int), typeof(BusyAnimationControl),
                                       new FrameworkPropertyMetadata(16));

        /// <summary>
        /// Position within one turn. The animation drives it while the control is loaded, and the
        /// angle converter clamps any value outside 0 to 1.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
           DependencyProperty.Register(nameof(Progress), typeof(double), typeof(BusyAnimationControl),
                                       new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Width is the radial length of each stripe and Height its thickness.
        /// </summary>
        public static readonly DependencyProperty StripeSizeProperty =
            DependencyProperty.Register(nameof(StripeSize), typeof(Size), typeof(BusyAnimationControl),
                                        new FrameworkPropertyMetadata(new Size(10, 2)));

        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register(nameof(InnerRadius), typeof(double), typeof(BusyAnimationControl),
                                        new FrameworkPropertyMetadata(8.0));

        public static readonly DependencyProperty ColorFromProperty =
            DependencyProperty.Register(nameof(ColorFrom), typeof(Color), typeof(BusyAnimationControl),
                                        new FrameworkPropertyMetadata(Colors.DarkMagenta));

        public static readonly DependencyProperty ColorToProperty =
            DependencyProperty.Register(nameof(ColorTo), typeof(Color), typeof(BusyAnimationControl),
                                        new FrameworkPropertyMetadata(Color.FromArgb(112, 139, 0, 139)));

        /// <summary>
        /// Fraction of the stripes over which the colour moves from ColorFrom to ColorTo. The
        /// converter clamps it to 0..1, and later stripes keep ColorTo.
        /// </summary>
        public static readonly DependencyProperty RelativeEndStripeProperty =
            DependencyProperty.Register(nameof(RelativeEndStripe), typeof(double), typeof(BusyAnimationControl),
                                        new FrameworkPropertyMetadata(0.5));

        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register(nameof(Duration), typeof(TimeSpan), typeof(BusyAnimationControl),
                                        new FrameworkPropertyMetadata(TimeSpan.FromSeconds(1),
                                                                      OnDurationChanged));

        public static readonly RoutedEvent DurationChangedEvent =
            EventManager.RegisterRoutedEvent("DurationChanged", RoutingStrategy.Bubble,
                                             typeof(RoutedPropertyChangedEventHandler<TimeSpan>),
                                             typeof(BusyAnimationControl));

        /// <summary>
        /// Snaps the angle to whole sectors, so the ring jumps one stripe at a time. Example with
        /// 16 stripes and Progress 0.34: 0.34 * 16 = 5.44, rounded to 5, then 5 / 16 * 360 = 112.5
        /// degrees.
        /// </summary>
        private class ToRotationAngleConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var Progress = (double)values[0];
                var StripeNumber = (int)values[1];

                // Returns here before the division, so a count of zero never divides by zero.
                if (StripeNumber <= 0)
                {
                    return 0.0;
                }

                Progress = Math.Min(Progress, 1);
                Progress = Math.Max(0, Progress);

                return Math.Round(Progress * StripeNumber) / StripeNumber * 360;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The values arrive in the order the bindings are added in OnApplyTemplate: count, size,
        /// radius, background, from colour, to colour, relative end.
        /// </summary>
        private class StripeNumberToImageConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // While a source value is not yet an int, null is returned and the image shows
                // nothing.
                if (!(values[0] is int))
                {
                    return null;
                }

                var StripeNumber = (int)values[0];
                var StripeSize = (Size)values[1];
                var InnerRadius = (double)values[2];
                var Background = (Brush)values[3];
                var ColorFrom = (Color)values[4];
                var ColorTo = (Color)values[5];
                // This is computed before the count check. The early return for zero or fewer
                // stripes comes before the loop that uses it.
                var sectorAngle = 360.0 / StripeNumber;
                var relativeEndStripe = (double)values[6];

                if (relativeEndStripe < 0)
                {
                    relativeEndStripe = 0;
                }

                if (relativeEndStripe > 1)
                {
                    relativeEndStripe = 1;
                }

                // Index of the stripe where the colour reaches ColorTo. Example: 16 * 0.5 = 8, so
                // stripes 8 to 15 all get ColorTo.
                var normalizingConst = StripeNumber * relativeEndStripe;
                // The disc reaches the outer ends of the stripes, with radius InnerRadius +
                // StripeSize.Width (18 with the defaults). The Background therefore fills the
                // whole ring, and the image bounds stay the same as it rotates.
                var innerShape = new EllipseGeometry(new Point(0, 0), InnerRadius + StripeSize.Width, InnerRadius + StripeSize.Width);
                innerShape.Freeze();

                // The background disc is still returned, so the control keeps its size with no
                // stripes.
                if (StripeNumber <= 0)
                {
                    var emptyImage = new DrawingImage(new GeometryDrawing(Background, null, innerShape));
                    emptyImage.Freeze();
                    return emptyImage;
                }

                // Half the shorter side rounds the ends fully. With the default 10 x 2 stripe this
                // is 1.
                var cornerRadius = Math.Min(StripeSize.Width, StripeSize.Height) / 2;
                // Starts at InnerRadius on the x axis and is centred vertically on it, so the
                // unrotated stripe points right from the hole.
                var stripeShape = new RectangleGeometry(new Rect(new Point(InnerRadius, -StripeSize.Height / 2), StripeSize),
                                                        cornerRadius, cornerRadius);
                stripeShape.Freeze();

                var group = new DrawingGroup();

                using (var dc = group.Append())
                {
                    dc.DrawGeometry(Background, null, innerShape);

                    for (var i = 0; i < StripeNumber; i++)
                    {
                        // Example with 16 stripes and 0.5: stripe 4 gets 4 / 8 = 0.5, halfway
                        // between the colours, and stripe 12 gets 1.5, cut to 1.
                        double colorChangeFactor = i / normalizingConst;

                        if (colorChangeFactor > 1)
                        {
                            colorChangeFactor = 1;
                        }

                        // Color operators work per channel, alpha included. With the default
                        // ColorTo (alpha 112), the later stripes also become more transparent.
                        var fillBrush = new SolidColorBrush(ColorFrom + ((ColorTo - ColorFrom) * (float)colorChangeFactor));
                        fillBrush.Freeze();
                        var cloudShapeDrawing = new GeometryDrawing(fillBrush, null, stripeShape);
                        var container = new DrawingGroup();
                        container.Children.Add(cloudShapeDrawing);
                        // The extra -90 turns stripe 0 to point up. Each later stripe sits one
                        // sector further counterclockwise, so the fading tail trails the head as
                        // the positive, clockwise angle turns the image.
                        container.Transform = new RotateTransform(-sectorAngle * i - 90, 0, 0);
                        dc.DrawDrawing(container);
                    }
                }

                // Freezing makes the drawing unmodifiable, so the image the binding hands out
                // cannot be changed afterwards.
                group.Freeze();

                return new DrawingImage(group);
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Set from the applied template. It stays null when the template has no Image named
        /// PART_image, and then nothing is bound.
        /// </summary>
        private Image PART_image;

        /// <summary>
        /// Non-null only between Loaded and Unloaded. OnDurationChanged uses it to tell whether an
        /// animation is running.
        /// </summary>
        private DoubleAnimation m_progressAnimation;

        /// <summary>
        /// Lets a theme style keyed on this type supply the template that holds PART_image.
        /// </summary>
        static BusyAnimationControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyAnimationControl),
                                                                      new FrameworkPropertyMetadata(typeof(BusyAnimationControl)));
        }

        public BusyAnimationControl()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Duration is read here, at load time. Each Loaded replaces any earlier animation on
        /// Progress, because BeginAnimation swaps it out.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var rotationAnimation = new DoubleAnimation(0.0, 1.0, Duration)
            {
                AutoReverse = false,
                RepeatBehavior = RepeatBehavior.Forever
            };
            // The angle only changes once per stripe, so 25 frames per second is enough for the
            // default 16 steps a second.
            Timeline.SetDesiredFrameRate(rotationAnimation, 25);
            BeginAnimation(ProgressProperty, rotationAnimation);
            m_progressAnimation = rotationAnimation;
        }

        /// <summary>
        /// Passing null removes the animation, and Progress returns to its base value.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            m_progressAnimation = null;
            BeginAnimation(ProgressProperty, null);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part, or one that is not an Image, yields null here.
            PART_image = GetTemplateChild("PART_image") as Image;

            if (PART_image != null)
            {
                // Any change to one of the seven properties rebuilds the whole image through the
                // converter.
                var imageBinding = new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new StripeNumberToImageConverter()
                };
                // The order of these bindings is the order of the converter's values array.
                imageBinding.Bindings.Add(new Binding(StripeNumberProperty.Name) { Source = this });
                imageBinding.Bindings.Add(new Binding(StripeSizeProperty.Name) { Source = this });
                imageBinding.Bindings.Add(new Binding(InnerRadiusProperty.Name) { Source = this });
                imageBinding.Bindings.Add(new Binding(BackgroundProperty.Name) { Source = this });
                imageBinding.Bindings.Add(new Binding(ColorFromProperty.Name) { Source = this });
                imageBinding.Bindings.Add(new Binding(ColorToProperty.Name) { Source = this });
                imageBinding.Bindings.Add(new Binding(RelativeEndStripeProperty.Name) { Source = this });
                PART_image.SetBinding(Image.SourceProperty, imageBinding);

                // A fresh transform is made for each applied template. Its angle follows Progress
                // through the converter, and the image's own drawing never changes as it spins.
                var imageRenderTransform = new RotateTransform();
                var angleBinding = new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new ToRotationAngleConverter()
                };
                angleBinding.Bindings.Add(new Binding(ProgressProperty.Name) { Source = this });
                angleBinding.Bindings.Add(new Binding(StripeNumberProperty.Name) { Source = this });
                BindingOperations.SetBinding(imageRenderTransform, RotateTransform.AngleProperty, angleBinding);
                PART_image.RenderTransform = imageRenderTransform;
            }
        }

        public int StripeNumber
        {
            get => (int)GetValue(StripeNumberProperty);
            set => SetValue(StripeNumberProperty, value);
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public Size StripeSize
        {
            get => (Size)GetValue(StripeSizeProperty);
            set => SetValue(StripeSizeProperty, value);
        }

        public double InnerRadius
        {
            get => (double)GetValue(InnerRadiusProperty);
            set => SetValue(InnerRadiusProperty, value);
        }

        public Color ColorFrom
        {
            get => (Color)GetValue(ColorFromProperty);
            set => SetValue(ColorFromProperty, value);
        }

        public Color ColorTo
        {
            get => (Color)GetValue(ColorToProperty);
            set => SetValue(ColorToProperty, value);
        }

        public double RelativeEndStripe
        {
            get => (double)GetValue(RelativeEndStripeProperty);
            set => SetValue(RelativeEndStripeProperty, value);
        }

        public TimeSpan Duration
        {
            get => (TimeSpan)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        /// <summary>
        /// The static property callback hands the old and new values to the instance method as a
        /// routed event argument.
        /// </summary>
        static void OnDurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var element = (BusyAnimationControl)d;
            var routedArguments = new RoutedPropertyChangedEventArgs<TimeSpan>((TimeSpan)args.OldValue,
                                                                               (TimeSpan)args.NewValue,
                                                                               DurationChangedEvent);
            element.OnDurationChanged(routedArguments);
        }

        void OnDurationChanged(RoutedPropertyChangedEventArgs<TimeSpan> args)
        {
            // Before Loaded and after Unloaded there is no animation, so only the event is raised.
            // The next Loaded reads the new Duration anyway. A running animation is a frozen copy,
            // so the changed one is started again.
            if (m_progressAnimation != null)
            {
                m_progressAnimation.Duration = args.NewValue;
                BeginAnimation(ProgressProperty, m_progressAnimation);
            }

            // Raised whether or not an animation was running, so listeners hear every Duration
            // change.
            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<TimeSpan> DurationChanged
        {
            add => AddHandler(DurationChangedEvent, value);
            remove => RemoveHandler(DurationChangedEvent, value);
        }
    }
}
