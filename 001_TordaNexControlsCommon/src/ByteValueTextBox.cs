/*
 * Text box for byte values: it specialises the generic NumberValueTextBox<byte> base by supplying
 * culture-aware integer parsing through the TryParse and Parse overrides, while every constructor
 * only forwards binding settings to the base.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace TordaNex.Controls.Common
{
    public class ByteValueTextBox : NumberValueTextBox<byte>
    {
        /// <summary>
        /// Chains with a null binding group name to the single-string constructor, which passes
        /// UpdateSourceTrigger.PropertyChanged to the base.
        /// </summary>
        public ByteValueTextBox() : this((string)null) { }
        public ByteValueTextBox(string bindingGroupName):base(bindingGroupName, UpdateSourceTrigger.PropertyChanged) { }
        public ByteValueTextBox(BindingBase binding) : this(null, binding) { }
        public ByteValueTextBox(string bindingGroupName, BindingBase binding) : base(bindingGroupName, binding) { }
        public ByteValueTextBox(object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public ByteValueTextBox(string bindingGroupName, object toBindObject, string toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }
        public ByteValueTextBox(DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : this(null, toBindObject, toBindProperty, mode)
        { }
        public ByteValueTextBox(string bindingGroupName, DependencyObject toBindObject, DependencyProperty toBindProperty, BindingMode mode = BindingMode.TwoWay)
            : base(bindingGroupName, toBindObject, toBindProperty, mode)
        { }

        /// <summary>
        /// NumberStyles.Integer allows surrounding white space and a leading sign but no decimal
        /// point or group separator, and text outside 0 to 255 fails: "255" gives 255 and true,
        /// while "256" or "-1" gives false.
        /// </summary>
        protected override bool TryParse(string text, CultureInfo culture, out byte result) 
            => byte.TryParse(text, NumberStyles.Integer, culture, out result);

        /// <summary>
        /// Uses the same style as TryParse but throws instead of returning false: FormatException
        /// for bad text, OverflowException for text such as "300".
        /// </summary>
        protected override byte Parse(string text, CultureInfo culture)
            => byte.Parse(text, NumberStyles.Integer, culture);
    }
}
