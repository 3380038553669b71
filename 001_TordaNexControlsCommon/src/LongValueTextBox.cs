/*
 * Text box for long values: it specialises the generic NumberValueTextBox<long> base by supplying
 * culture-aware integer parsing through the TryParse and Parse overrides, while every constructor
 * only forwards binding settings to the base.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace TordaNex.Controls.Common
{
    public class LongValueTextBox : NumberValueTextBox<long>
    {
        /// <summary>
        /// Chains with a null binding group name to the single-string constructor, which passes
        /// UpdateSourceTrigger.PropertyChanged to the base.
        /// </summary>
        public LongValueTextBox() : this((string)null) { }
        public LongValueTextBox(string bindingGroupName):base(bindingGroupName, UpdateSourceTrigger.PropertyChanged) { }
        public LongValueTextBox(BindingBase binding) : this(null, binding) { }
        public LongValueTextBox(string bindingGroupName, BindingBase binding) : base(bindingGroupName, binding) { }
        public LongValueTextBox(object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public LongValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }
        public LongValueTextBox(DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public LongValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }

        /// <summary>
        /// NumberStyles.Integer allows surrounding white space and a leading sign but no decimal
        /// point or group separator: "-9000000000" parses, while "12.0" and "1,000" return false.
        /// </summary>
        protected override bool TryParse(string text, CultureInfo culture, out long result) 
            => long.TryParse(text, NumberStyles.Integer, culture, out result);

        /// <summary>
        /// Uses the same style as TryParse but throws instead: FormatException for bad text,
        /// OverflowException for values beyond the long range.
        /// </summary>
        protected override long Parse(string text, CultureInfo culture)
            => long.Parse(text, NumberStyles.Integer, culture);
    }
}
