/*
 * Wraps delegates as WPF IMultiValueConverter objects for MultiBinding. The fields are public and
 * replaceable, and any direction left null throws NotSupportedException. Neither class passes the
 * converter parameter or culture on to its delegates.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TordaNex.Controls.Common.Converters
{
    public class GeneralMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Receives all source values in binding order, plus the target type.
        /// </summary>
        public Func<object[], Type, object>? ConvertFunc;
        /// <summary>
        /// Gets the target value and the source types. Its array is returned to the binding
        /// unchanged.
        /// </summary>
        public Func<object, Type[], object[]>? ConvertBackFunc;

        public GeneralMultiConverter() : this(null, null) { }
        public GeneralMultiConverter(Func<object[], Type, object>? convertFunc) : this(convertFunc, null) { }
        public GeneralMultiConverter(Func<object[], Type, object>? convertFunc, Func<object, Type[], object[]>? convertBackFunc)
        {
            this.ConvertFunc = convertFunc;
            this.ConvertBackFunc = convertBackFunc;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.ConvertFunc == null)
                throw new NotSupportedException();
            // The delegate's result is returned to the binding as is.
            return this.ConvertFunc.Invoke(values, targetType);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (this.ConvertBackFunc == null)
                throw new NotSupportedException();
            return this.ConvertBackFunc.Invoke(value, targetTypes);
        }
    }

    /// <summary>
    /// Typed-result variant: ConvertFunc sees only the values, not the target type, and its TTo
    /// result is returned boxed.
    /// </summary>
    public class GeneralMultiConverter<TTo> : IMultiValueConverter
    {
        public Func<object[], TTo>? ConvertFunc;
        public Func<TTo, Type[], object[]>? ConvertBackFunc;

        public GeneralMultiConverter() : this(null, null) { }
        public GeneralMultiConverter(Func<object[], TTo>? convertFunc) : this(convertFunc, null) { }
        public GeneralMultiConverter(Func<object[], TTo>? convertFunc, Func<TTo, Type[], object[]>? convertBackFunc)
        {
            this.ConvertFunc = convertFunc;
            this.ConvertBackFunc = convertBackFunc;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.ConvertFunc == null)
                throw new NotSupportedException();
            return this.ConvertFunc.Invoke(values);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (this.ConvertBackFunc == null)
                throw new NotSupportedException();
            // The cast requires the target value to be a TTo. Otherwise it throws
            // InvalidCastException before the delegate runs.
            return this.ConvertBackFunc.Invoke((TTo)value, targetTypes);
        }
    }
}
