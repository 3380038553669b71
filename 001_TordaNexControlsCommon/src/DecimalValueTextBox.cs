/*
 * Text box for decimal values: it specialises the generic NumberValueTextBox<decimal> base by
 * supplying culture-aware parsing through the TryParse and Parse overrides, while every
 * constructor only forwards binding settings to the base.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace TordaNex.Controls.Common
{
    public class DecimalValueTextBox : NumberValueTextBox<decimal>
    {
        /// <summary>
        /// Chains with a null binding group name to the single-string constructor, which passes
        /// UpdateSourceTrigger.PropertyChanged to the base.
        /// </summary>
        public DecimalValueTextBox() : this((string)null) { }
        public DecimalValueTextBox(string bindingGroupName):base(bindingGroupName, UpdateSourceTrigger.PropertyChanged) { }
        public DecimalValueTextBox(BindingBase binding) : this(null, binding) { }
        public DecimalValueTextBox(string bindingGroupName, BindingBase binding) : base(bindingGroupName, binding) { }
        public DecimalValueTextBox(object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public DecimalValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }
        public DecimalValueTextBox(DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public DecimalValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }

        /// <summary>
        /// NumberStyles.Number accepts white space, a leading or trailing sign, a decimal point and
        /// group separators, with symbols taken from culture, but no exponent: under en-US,
        /// "1,234.50" gives 1234.50 while "1e3" returns false.
        /// </summary>
        protected override bool TryParse(string text, CultureInfo culture, out decimal result) 
            => decimal.TryParse(text, NumberStyles.Number, culture, out result);

        /// <summary>
        /// Uses the same style as TryParse but throws FormatException or OverflowException instead
        /// of returning false.
        /// </summary>
        protected override decimal Parse(string text, CultureInfo culture)
            => decimal.Parse(text, NumberStyles.Number, culture);
    }
}
