/*
 * Sizes a button to a square whose side is MathGeomHelper.Hypod of its content grid's desired
 * width and height, plus twice Indent, so the template can draw a circle around the content.
 * Indent and Bevel are dependency properties, and each change to them is raised again as a
 * bubbling routed event that carries the old and new values. From construction, InternalForeground
 * follows the button's own Foreground. Once a template holding the RoundedButton content label is
 * applied, it follows that label's Foreground instead. OnApplyTemplate must run before
 * MeasureOverride can size to the content; until then the template is measured as any control's is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using TordaNex.Utilities.Common.Geometry;

namespace TordaNex.Controls.Common
{
    public class CircularButton : Button
    {
        #region Private fields

        /// <summary>
        /// Set only in OnApplyTemplate. It stays null when no template is applied or the template
        /// has no Grid named ContentGrid, and then measuring does not size to the content.
        /// </summary>
        private Grid PART_contentGrid;

        #endregion

        #region Dependency properties

        /// <summary>
        /// Defaults to 0, so the diameter is the Hypod value alone. The change callback turns every
        /// change into an IndentChanged event.
        /// </summary>
        public static readonly DependencyProperty IndentProperty =
            DependencyProperty.Register(
                "Indent",
                typeof(double),
                typeof(CircularButton),
                new FrameworkPropertyMetadata(
                    0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                    OnIndentChanged));

        public static readonly RoutedEvent IndentChangedEvent =
            EventManager.RegisterRoutedEvent(
                "IndentChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<double>),
                typeof(CircularButton));
        #endregion

        #region Constructors/ Destructors

        static CircularButton()
        {
            // Makes the control look up its default style under the CircularButton type key rather
            // than using the Button style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CircularButton),
                new FrameworkPropertyMetadata(typeof(CircularButton)));
        }

        #endregion

        #region Public properties

        public double Indent
        {
            get { return (double)GetValue(IndentProperty); }
            set { SetValue(IndentProperty, value); }
        }

        #endregion

        #region Events

        public event RoutedPropertyChangedEventHandler<double> IndentChanged
        {
            add { this.AddHandler(IndentChangedEvent, value); }
            remove { this.RemoveHandler(IndentChangedEvent, value); }
        }

        #endregion

        #region Event handlers

        private static void OnIndentChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // The cast holds because the property is registered only for CircularButton.
            CircularButton control = (CircularButton)d;
            RoutedPropertyChangedEventArgs<double> newArgs = new RoutedPropertyChangedEventArgs<double>(
                (double)args.OldValue, (double)args.NewValue, IndentChangedEvent);
            control.OnIndentChanged(newArgs);
        }

        private void OnIndentChanged(RoutedPropertyChangedEventArgs<double> args)
        {
            RaiseEvent(args);
        }
        #endregion

        #region Public methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            PART_contentGrid = this.TemplateChild("ContentGrid") as Grid;

            // The binding runs one way from the label, and SetBinding replaces the self-binding
            // made in the constructor, so the button then reports the label's foreground.
            if (this.Template?.FindName(RoundedButton.ContentLabelName, this) is Control contentLabel)
            {
                this.SetBinding(CircularButton.InternalForegroundProperty,
                    new Binding("Foreground") { Source = contentLabel, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
        }
        #endregion

        #region Private methods

        private DependencyObject TemplateChild(string name)
        {
            return GetTemplateChild(name);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (PART_contentGrid != null)
            {
                // The grid must be measured first so its DesiredSize is current. Example: a Hypod
                // result of 40 with Indent 5 gives a 50 by 50 size, whatever space was offered.
                PART_contentGrid.Measure(availableSize);
                Size contentSize = PART_contentGrid.DesiredSize;
                double diameter = MathGeomHelper.Hypod(contentSize.Width, contentSize.Height) + 2 * this.Indent;
                availableSize = new Size(diameter, diameter);
            }

            // Without a content grid, the template is measured as any control's is.
            return PART_contentGrid != null ? availableSize : base.MeasureOverride(availableSize);
        }
        #endregion

        #region Rounded colors properties

        public static readonly DependencyProperty BevelProperty =
            DependencyProperty.Register(
                "Bevel",
                typeof(double),
                typeof(CircularButton),
                new FrameworkPropertyMetadata(
                    0.0,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnBevelChanged));

        public static readonly RoutedEvent BevelChangedEvent =
            EventManager.RegisterRoutedEvent(
                "BevelChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<double>),
                typeof(CircularButton));

        public double Bevel
        {
            get { return (double)GetValue(BevelProperty); }
            set { SetValue(BevelProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<double> BevelChanged
        {
            add { this.AddHandler(BevelChangedEvent, value); }
            remove { this.RemoveHandler(BevelChangedEvent, value); }
        }

        private static void OnBevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            CircularButton control = (CircularButton)d;
            RoutedPropertyChangedEventArgs<double> newArgs = new RoutedPropertyChangedEventArgs<double>(
                (double)args.OldValue, (double)args.NewValue, BevelChangedEvent);
            control.OnBevelChanged(newArgs);
        }

        private void OnBevelChanged(RoutedPropertyChangedEventArgs<double> args)
        {
            RaiseEvent(args);
        }
        #endregion

        /// <summary>
        /// AddOwner shares the RoundedButton property identity, so styles or triggers keyed to
        /// either type reach this value. The default here is null until a binding supplies a brush.
        /// </summary>
        public static readonly DependencyProperty InternalForegroundProperty =
            RoundedButton.InternalForegroundProperty.AddOwner(
                typeof(CircularButton), new FrameworkPropertyMetadata(null));

        public Brush InternalForeground
        {
            get { return (Brush)GetValue(InternalForegroundProperty); }
            set { SetValue(InternalForegroundProperty, value); }
        }

        public CircularButton()
        {
            // Bound in the constructor so InternalForeground tracks Foreground even when no
            // template with a content label is applied.
            this.SetBinding(InternalForegroundProperty,
                new Binding("Foreground") { Source = this, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }
    }
}
