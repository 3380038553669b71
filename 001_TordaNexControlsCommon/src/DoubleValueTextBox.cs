/*
 * Text box for double values: it specialises NumberValueTextBox<double> with culture-aware
 * floating-point parsing. The parsing lives in two public static helpers, so code outside the
 * control can read text exactly as the box does, and the overrides only delegate to them.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace TordaNex.Controls.Common
{
    public class DoubleValueTextBox : NumberValueTextBox<double>
    {
        public DoubleValueTextBox() : this((string)null) { }
        /// <summary>
        /// Passes UpdateSourceTrigger.PropertyChanged to the base. The parameterless constructor
        /// reaches this one with a null group name.
        /// </summary>
        public DoubleValueTextBox(string bindingGroupName):base(bindingGroupName, UpdateSourceTrigger.PropertyChanged) { }
        public DoubleValueTextBox(BindingBase binding) : this(null, binding) { }
        public DoubleValueTextBox(string bindingGroupName, BindingBase binding) : base(bindingGroupName, binding) { }
        public DoubleValueTextBox(object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay) 
            : this(null,  toBindObject, toBindProperty, mode) { }
        public DoubleValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay) 
            : base(bindingGroupName, toBindObject, toBindProperty, mode) { }
        public DoubleValueTextBox(DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public DoubleValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }
        /// <summary>
        /// NumberStyles.Float allows white space, a leading sign, a decimal point and an exponent
        /// but not group separators. Under en-US, "1.5e3" gives 1500, while "1,500" throws
        /// FormatException.
        /// </summary>
        public static double TextTextToDouble(string text, CultureInfo culture) 
            => double.Parse(text, NumberStyles.Float, culture);

        /// <summary>
        /// Non-throwing twin of TextTextToDouble with the same style and culture; on failure it
        /// returns false and result is 0.
        /// </summary>
        public static bool TryTextToDouble(string text, CultureInfo culture, out double result)
            => double.TryParse(text, NumberStyles.Float, culture, out result);

        /// <summary>
        /// Both overrides delegate to the static helpers, so instance and static parsing cannot
        /// drift apart.
        /// </summary>
        protected override bool TryParse(string text, CultureInfo culture, out double result)
            => TryTextToDouble(text, culture, out result);

        protected override double Parse(string text, CultureInfo culture) 
            =>  TextTextToDouble(text, culture);
    }
}
