/*
 * Delegates binding validation to the assignable Val function. Validating while Val is unset
 * throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace TordaNex.Controls.Common.Converters
{
    public class GeneralValidationRule : ValidationRule
    {
        public Func<object, ValidationResult>? Val = null;
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (Val == null)
                throw new NotImplementedException();
            return Val(value);
        }
    }
}
