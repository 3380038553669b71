/*
 * Provides a text box that edits a numeric value of type T. Its Text is bound two-way through a
 * MultiBinding to its own Value, Language, Minimum and Maximum properties, so the text is
 * formatted from Value and parsed back into it. Before edited text flows back, a nested validation
 * rule parses it with the culture of the control's Language and rejects numbers outside the
 * optional bounds. Derived classes supply the parsing, and the constructors can also bind Value to
 * an outside source. Changes to Value, Minimum and Maximum are raised as bubbling routed events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using TordaNex.Controls.Common.Converters;
using TordaNex.Utilities.Localization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Base implementation for a numeric value text box, that can be used
    /// for binding properties of integral or floating point type.
    /// </summary>
    /// <typeparam name="T">Use any integral or floating point type you want. </typeparam>
    /// <remarks>
    /// This base implementation is marked abstract because derived classes should
    /// implement TryParse and Parse methods for certain value types. This enables T to be
    /// of any generic type.
    /// <para>
    /// Target property can be defined by a binding (and an optional binding group as
    /// parameter), by an object-property pair, or by a dependency object-property pair.
    /// </para>
    /// </remarks>
    public abstract class NumberValueTextBox<T>
        : TextBox
        where T : struct, IComparable<T>, IEquatable<T>, IFormattable
    {
        #region Constructor

        /// <summary>
        /// Validates the raw edited text of the Text MultiBinding against the parent's parser and
        /// bounds, before any conversion to Value takes place.
        /// </summary>
        class NumberValidationRule : ValidationRule
        {
            readonly NumberValueTextBox<T> m_parent;

            public NumberValidationRule(NumberValueTextBox<T> parent)
            {
                m_parent = parent;
            }

            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                // Replaces the culture WPF passes in with the control's Language culture, so
                // validation reads the text the same way the converters do.
                cultureInfo = m_parent.Language.GetSpecificCulture();
                try
                {
                    // The value here is the proposed Text string; Parse is expected to throw on
                    // text it cannot read, which the catch turns into a failed result.
                    var val = m_parent.Parse((string)value, cultureInfo);
                    // A null bound means no limit, and both bounds are inclusive. Example: with
                    // Minimum 0 and Maximum 100, "100" passes while "150" compares above 100 and
                    // is rejected.
                    if (m_parent.Minimum != null)
                        if (val.CompareTo(m_parent.Minimum.Value) < 0)
                            throw new ArgumentOutOfRangeException();

                    if (m_parent.Maximum != null)
                        if (val.CompareTo(m_parent.Maximum.Value) > 0)
                            throw new ArgumentOutOfRangeException();

                    return new ValidationResult(true, null);
                }
                catch (Exception e)
                {
                    // Every exception, from parsing or from a bound, becomes an invalid result
                    // with the message from ReasonMessage; WPF then does not push the text on, so
                    // Value keeps its last accepted number.
                    return new ValidationResult(false, e.ReasonMessage());
                }
            }
        }

        /// <summary>
        /// Created once in the main constructor and holds a back reference to this control.
        /// </summary>
        readonly NumberValidationRule m_valRule;
        /// <summary>
        /// Conversion uses TryParse and validation uses Parse, so both should accept the same text
        /// for a validated entry to convert to the number it was checked as.
        /// </summary>
        protected abstract bool TryParse(string text, CultureInfo culture, out T result);
        protected abstract T Parse(string text, CultureInfo culture);

        readonly BindingBase m_binding;
        /// <summary>
        /// Exposes the Text MultiBinding built in the main constructor, not a binding passed to a
        /// constructor for Value.
        /// </summary>
        public BindingBase TextToValueBinding => m_binding;

        /// <summary>
        /// Chains to the main constructor first, so Text is already bound before Value receives the
        /// caller's binding; a null binding leaves Value unbound.
        /// </summary>
        protected NumberValueTextBox(string bindingGroupName, BindingBase binding)
            : this(bindingGroupName)
        {
            if (binding != null)
                SetBinding(ValueProperty, binding);
        }

        /// <summary>
        /// Checks type compatibility for each direction data can flow before building the binding;
        /// a null object or property leaves Value unbound.
        /// </summary>
        protected NumberValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode)
            : this(bindingGroupName)
        {
            if (toBindObject != null && toBindProperty != null)
            {
                // Data flows into Value in these modes, so T must be assignable from the source
                // property type. This is reflection type assignability, not numeric conversion:
                // with T double and an int source property the check fails. Mode Default skips
                // both checks.
                if (mode == BindingMode.OneTime || mode == BindingMode.OneWay || mode == BindingMode.TwoWay)
                    if (!ValueProperty.PropertyType.IsAssignableFrom(toBindProperty.PropertyType))
                        throw new ArgumentException($"Property {toBindProperty.Name} can not be binded to {ValueProperty.Name}");

                // Data flows back to the source in these modes, so the source property type must
                // accept T.
                if (mode == BindingMode.OneWayToSource || mode == BindingMode.TwoWay)
                    if (!toBindProperty.PropertyType.IsAssignableFrom(ValueProperty.PropertyType))
                        throw new ArgumentException($"Property {ValueProperty.Name} can not be binded to {toBindProperty.Name}");

                // The path is the property name resolved on the given source, and PropertyChanged
                // pushes each change of Value straight to it.
                var binding = new Binding(toBindProperty.Name)
                {
                    Source = toBindObject,
                    Mode = mode,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                };
                SetBinding(ValueProperty, binding);
            }
        }

        /// <summary>
        /// Same binding as above but with a path string and no type checks, leaving any mismatch to
        /// WPF's binding engine.
        /// </summary>
        protected NumberValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode)
            : this(bindingGroupName)
        {
            if (toBindObject != null)
            {
                var binding = new Binding(toBindProperty)
                {
                    Source = toBindObject,
                    Mode = mode,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                };
                SetBinding(ValueProperty, binding);
            }
        }

        /// <summary>
        /// All other constructors chain here. updateTrigger decides when edited text is validated
        /// and parsed into Value: PropertyChanged on every keystroke, LostFocus when focus leaves
        /// the box.
        /// </summary>
        protected NumberValueTextBox(string bindingGroupName, UpdateSourceTrigger updateTrigger = UpdateSourceTrigger.PropertyChanged)
        {
            Style = CommonResources.NumberValueTextBoxDefaultStyle;

            // Add validation to check the entered value against Minimum/Maximum properties
            m_valRule = new NumberValidationRule(this);

            // Parse Value to Text or vice versa
            var multiBinding = new MultiBinding();
            // The order Value, Language, Minimum, Maximum fixes the array positions
            // FromValueToText reads and FromTextToValue must return.
            multiBinding.Bindings.Add(new Binding($"{nameof(Value)}") { Source = this });
            // Including Language, Minimum and Maximum makes a change to any of them re-run the
            // conversion, so the text is reformatted, for example when the culture changes.
            multiBinding.Bindings.Add(new Binding($"{nameof(Language)}") { Source = this });
            multiBinding.Bindings.Add(new Binding($"{nameof(Minimum)}") { Source = this });
            multiBinding.Bindings.Add(new Binding($"{nameof(Maximum)}") { Source = this });
            multiBinding.UpdateSourceTrigger = updateTrigger;
            // TwoWay lets edits reach Value, but it also makes ConvertBack write to all four
            // sources, which is why FromTextToValue returns Language, Minimum and Maximum
            // unchanged.
            multiBinding.Mode = BindingMode.TwoWay;
            multiBinding.Converter = new GeneralMultiConverter(FromValueToText, FromTextToValue);
            multiBinding.ValidationRules.Add(m_valRule);

            // A null or empty name leaves the binding ungrouped; otherwise it joins the
            // BindingGroup of that name, so its validation and update can be driven together with
            // the group's other bindings.
            if (!string.IsNullOrEmpty(bindingGroupName))
                multiBinding.BindingGroupName = bindingGroupName;

            // This makes XML:lang trigger always enabled
            // Proofiler XML:lang will now better guesses culture selection
            LocCtrl.SetHasSyncedLanguage(this, true);

            // Set binding 
            SetBinding(TextProperty, multiBinding);
            // Kept for TextToValueBinding.
            m_binding = multiBinding;
        }

        #endregion

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Selecting all on focus means typed input replaces the shown number instead of being
            // inserted into it.
            SelectAll();
        }

        /// <summary>
        /// Back conversion: arg1 is the edited text, and one value is returned per child binding in
        /// the order they were added.
        /// </summary>
        object[] FromTextToValue(object arg1, Type[] arg2)
        {
            var text = (string)arg1;
            var lang = Language;
            var minimum = Minimum;
            var maximum = Maximum;

            T val;
            // Unreadable text becomes default(T), which is zero for numeric types.
            if (!TryParse(text, lang.GetSpecificCulture(), out val))
                val = default(T);

            // Round-trips the number through OutputFormat so Value keeps only the precision shown.
            // Example: T double, OutputFormat "F2", an English culture: "3.14159" parses to
            // 3.14159, formats to "3.14" and is stored as 3.14.
            if (OutputFormat != null)
            {
                var outputText = val.ToString(OutputFormat, lang.GetSpecificCulture());
                if (!TryParse(outputText, lang.GetSpecificCulture(), out val))
                    val = default(T);
            }

            // Language, Minimum and Maximum go back as they were read, so writing them to their
            // sources leaves them unchanged.
            return new object[] { val, lang, minimum, maximum };
        }

        /// <summary>
        /// Forward conversion: formats Value with OutputFormat in the Language culture; a null
        /// OutputFormat gives the general numeric format.
        /// </summary>
        object FromValueToText(object[] arg1, Type arg2)
        {
            var val = (T)arg1[0];
            var lang = (XmlLanguage)arg1[1];
            var minimum = (T?)arg1[2];
            var maximum = (T?)arg1[3];

            return val.ToString(OutputFormat, lang.GetSpecificCulture());
        }

        /// <summary>
        /// Numeric format string to use when text is formatted.
        /// See <seealso cref="double.ToString(String, IFormatProvider)"/> for reference on output format.
        /// </summary>
        public string OutputFormat { get; set; }

        #region Value Property

        /// <summary>
        /// BindsTwoWayByDefault makes a binding on Value two-way without an explicit Mode; the
        /// default is default(T), zero for numeric types.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(T), typeof(NumberValueTextBox<T>),
                new FrameworkPropertyMetadata((T?)default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        // Lets use routed events to convert and report value changed events
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<T>), typeof(NumberValueTextBox<T>));

        public event RoutedPropertyChangedEventHandler<T> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// Turns the untyped property-change arguments into typed routed event arguments and raises
        /// ValueChanged, which bubbles from this control up through its ancestors.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var obj = (NumberValueTextBox<T>) d;
            var e = new RoutedPropertyChangedEventArgs<T>((T) args.OldValue, (T) args.NewValue, ValueChangedEvent);
            obj.OnValueChanged(e);
        }

        private void OnValueChanged(RoutedPropertyChangedEventArgs<T> args)
        {
            RaiseEvent(args);
        }

        #endregion

        #region Minimum Property

        /// <summary>
        /// Nullable lower bound, null by default, meaning no limit; it is enforced only by the
        /// validation rule on edited text, not when Value is set in code.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(T?), typeof(NumberValueTextBox<T>),
                new FrameworkPropertyMetadata(null, OnMinimumChanged));

        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        // Lets use routed events to convert and report value changed events
        public static readonly RoutedEvent MinimumChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(MinimumChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<T?>), typeof(NumberValueTextBox<T>));

        public event RoutedPropertyChangedEventHandler<T?> MinimumChanged
        {
            add { AddHandler(MinimumChangedEvent, value); }
            remove { RemoveHandler(MinimumChangedEvent, value); }
        }

        /// <summary>
        /// Wraps the change in typed routed event arguments and raises the bubbling MinimumChanged
        /// event.
        /// </summary>
        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var obj = (NumberValueTextBox<T>)d;
            var e = new RoutedPropertyChangedEventArgs<T?>((T?)args.OldValue, (T?)args.NewValue, MinimumChangedEvent);
            obj.OnMinimumChanged(e);
        }

        private void OnMinimumChanged(RoutedPropertyChangedEventArgs<T?> args)
        {
            RaiseEvent(args);
        }

        #endregion

        #region Maximum Property

        /// <summary>
        /// Nullable inclusive upper bound, null by default, meaning no limit, checked by the
        /// validation rule like Minimum.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(T?), typeof(NumberValueTextBox<T>),
                new FrameworkPropertyMetadata(null, OnMaximumChanged));

        public T? Maximum
        {
            get { return (T?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        // Lets use routed events to convert and report value changed events
        public static readonly RoutedEvent MaximumChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(MaximumChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<T?>), typeof(NumberValueTextBox<T>));

        public event RoutedPropertyChangedEventHandler<T?> MaximumChanged
        {
            add { AddHandler(MaximumChangedEvent, value); }
            remove { RemoveHandler(MaximumChangedEvent, value); }
        }

        /// <summary>
        /// Wraps the change in typed routed event arguments and raises the bubbling MaximumChanged
        /// event.
        /// </summary>
        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var obj = (NumberValueTextBox<T>)d;
            var e = new RoutedPropertyChangedEventArgs<T?>((T?)args.OldValue, (T?)args.NewValue, MaximumChangedEvent);
            obj.OnMaximumChanged(e);
        }

        private void OnMaximumChanged(RoutedPropertyChangedEventArgs<T?> args)
        {
            RaiseEvent(args);
        }

        #endregion
    }

    /// <summary>
    /// Double variant that validates and updates Value only when focus leaves, so partial entries
    /// such as "1." are not checked while typing; parsing delegates to the static helpers of
    /// DoubleValueTextBox.
    /// </summary>
    public class DoubleValueTextBoxUpdateLostFocus : NumberValueTextBox<double>
    {
        /// <summary>
        /// An empty binding group name leaves the Text binding ungrouped.
        /// </summary>
        public DoubleValueTextBoxUpdateLostFocus() : base(string.Empty, UpdateSourceTrigger.LostFocus)
        {

        }

        protected override bool TryParse(string text, CultureInfo culture, out double result) 
            => DoubleValueTextBox.TryTextToDouble(text, culture, out result);

        protected override double Parse(string text, CultureInfo culture)
            => DoubleValueTextBox.TextTextToDouble(text, culture);
    }
}
