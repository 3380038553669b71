/*
 * Text box for short values: it specialises the generic NumberValueTextBox<short> base by
 * supplying culture-aware integer parsing through the TryParse and Parse overrides, while every
 * constructor only forwards binding settings to the base.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace TordaNex.Controls.Common
{
    public class ShortValueTextBox : NumberValueTextBox<short>
    {
        /// <summary>
        /// Chains with a null binding group name to the single-string constructor, which passes
        /// UpdateSourceTrigger.PropertyChanged to the base.
        /// </summary>
        public ShortValueTextBox() : this((string)null) { }
        public ShortValueTextBox(string bindingGroupName):base(bindingGroupName, UpdateSourceTrigger.PropertyChanged) { }
        public ShortValueTextBox(BindingBase binding) : this(null, binding) { }
        public ShortValueTextBox(string bindingGroupName, BindingBase binding) : base(bindingGroupName, binding) { }
        public ShortValueTextBox(object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public ShortValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }
        public ShortValueTextBox(DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public ShortValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }

        /// <summary>
        /// NumberStyles.Integer allows surrounding white space and a leading sign only, and the
        /// range is -32768 to 32767: "-32768" parses, while "40000" and "1.5" return false.
        /// </summary>
        protected override bool TryParse(string text, CultureInfo culture, out short result) 
            => short.TryParse(text, NumberStyles.Integer, culture, out result);

        /// <summary>
        /// Uses the same style as TryParse but throws instead: FormatException for bad text,
        /// OverflowException for out-of-range text.
        /// </summary>
        protected override short Parse(string text, CultureInfo culture)
            => short.Parse(text, NumberStyles.Integer, culture);
    }
}
