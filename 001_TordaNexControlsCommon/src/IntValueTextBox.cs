/*
 * Text box for int values: it specialises the generic NumberValueTextBox<int> base by supplying
 * culture-aware integer parsing through the TryParse and Parse overrides, while every constructor
 * only forwards binding settings to the base.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace TordaNex.Controls.Common
{
    public class IntValueTextBox : NumberValueTextBox<int>
    {
        /// <summary>
        /// Chains with a null binding group name to the single-string constructor, which passes
        /// UpdateSourceTrigger.PropertyChanged to the base.
        /// </summary>
        public IntValueTextBox() : this((string)null) { }
        public IntValueTextBox(string bindingGroupName):base(bindingGroupName, UpdateSourceTrigger.PropertyChanged) { }
        public IntValueTextBox(BindingBase binding) : this(null, binding) { }
        public IntValueTextBox(string bindingGroupName, BindingBase binding) : base(bindingGroupName, binding) { }
        public IntValueTextBox(object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public IntValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }
        public IntValueTextBox(DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public IntValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }

        /// <summary>
        /// NumberStyles.Integer allows surrounding white space and a leading sign only: " +42 "
        /// gives 42, while "2147483648" exceeds int.MaxValue and "4.0" has a decimal point, so both
        /// return false.
        /// </summary>
        protected override bool TryParse(string text, CultureInfo culture, out int result)
            => int.TryParse(text, NumberStyles.Integer, culture, out result);

        /// <summary>
        /// Uses the same style as TryParse but throws instead: FormatException for bad text,
        /// OverflowException for out-of-range text.
        /// </summary>
        protected override int Parse(string text, CultureInfo culture)
            => int.Parse(text, NumberStyles.Integer, culture);
    }
}
