/*
 * Text box for float values: it specialises the generic NumberValueTextBox<float> base by
 * supplying culture-aware floating-point parsing through the TryParse and Parse overrides, while
 * every constructor only forwards binding settings to the base.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TordaNex.Controls.Common
{
    public class FloatValueTextBox : NumberValueTextBox<float>
    {
        /// <summary>
        /// Chains with a null binding group name to the single-string constructor, which passes
        /// UpdateSourceTrigger.PropertyChanged to the base.
        /// </summary>
        public FloatValueTextBox() : this((string)null) { }
        public FloatValueTextBox(string bindingGroupName):base(bindingGroupName, UpdateSourceTrigger.PropertyChanged) { }
        public FloatValueTextBox(BindingBase binding) : this(null, binding) { }
        public FloatValueTextBox(string bindingGroupName, BindingBase binding) : base(bindingGroupName, binding) { }
        public FloatValueTextBox(object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public FloatValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }
        public FloatValueTextBox(DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public FloatValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }

        /// <summary>
        /// NumberStyles.Float allows white space, a leading sign, a decimal point and an exponent
        /// but no group separators: "2.5E-1" gives 0.25, while "1,000" returns false. The result
        /// keeps only float precision, about seven significant digits.
        /// </summary>
        protected override bool TryParse(string text, CultureInfo culture, out float result)
            => float.TryParse(text, NumberStyles.Float, culture, out result);

        /// <summary>
        /// Uses the same style as TryParse but throws FormatException on text that does not match.
        /// </summary>
        protected override float Parse(string text, CultureInfo culture)
            => float.Parse(text, NumberStyles.Float, culture);
    }
}
