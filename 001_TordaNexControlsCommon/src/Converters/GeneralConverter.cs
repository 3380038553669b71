/*
 * Adapts plain delegates into WPF IValueConverter objects, so a binding can convert with a lambda
 * instead of a dedicated class. Every constructor overload funnels into the last one, wrapping
 * shorter delegate shapes into the full ConvertMethod signature and dropping the arguments they
 * don't take. The delegate fields are public and may be set or replaced after construction. A
 * direction left null makes that call throw NotSupportedException. The generic variant casts the
 * incoming value to TFrom or TTo and never passes targetType to its delegates.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TordaNex.Controls.Common.Converters
{
    public class GeneralConverter : IValueConverter
    {
        public delegate object ConvertMethod(object value, Type targetType, object parameter, CultureInfo culture);
        public ConvertMethod? ConvertFunc;
        public ConvertMethod? ConvertBackFunc;

        /// <summary>
        /// Both directions start unset, so ConvertFunc or ConvertBackFunc must be assigned before a
        /// binding uses it.
        /// </summary>
        public GeneralConverter() : this((ConvertMethod?)null, (ConvertMethod?)null) { }
        public GeneralConverter(Func<object, Type, object> convertFunc) : this(convertFunc, null) { }
        /// <summary>
        /// A null delegate stays null instead of being wrapped, which keeps the
        /// NotSupportedException checks working. The wrapper passes value and targetType and
        /// discards parameter and culture.
        /// </summary>
        public GeneralConverter(Func<object, Type, object> convertFunc, Func<object, Type, object>? convertBackFunc) : this(convertFunc == null ? null : (a, b, c, d) => convertFunc.Invoke(a, b), convertBackFunc == null ? null : (a, b, c, d) => convertBackFunc.Invoke(a, b)) { }
        public GeneralConverter(Func<object, Type, object, object> convertFunc) : this(convertFunc, null) { }
        /// <summary>
        /// Same scheme, but the parameter is kept and only culture is dropped.
        /// </summary>
        public GeneralConverter(Func<object, Type, object, object> convertFunc, Func<object, Type, object, object>? convertBackFunc) : this(convertFunc == null ? null : (a, b, c, d) => convertFunc.Invoke(a, b, c), convertBackFunc == null ? null : (a, b, c, d) => convertBackFunc.Invoke(a, b, c)) { }
        public GeneralConverter(ConvertMethod convertFunc) : this(convertFunc, null) { }
        public GeneralConverter(ConvertMethod? convertFunc, ConvertMethod? convertBackFunc)
        {
            this.ConvertFunc = convertFunc;
            this.ConvertBackFunc = convertBackFunc;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.ConvertFunc == null)
                throw new NotSupportedException();
            // The delegate's result goes to the binding unchanged, with no check against
            // targetType.
            return this.ConvertFunc.Invoke(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.ConvertBackFunc == null)
                throw new NotSupportedException();
            return this.ConvertBackFunc.Invoke(value, targetType, parameter, culture);
        }
    }

    public class GeneralConverter<TFrom, TTo> : IValueConverter
    {
        public delegate TTo ConvertMethod(TFrom value, object parameter, CultureInfo culture);
        public delegate TFrom ConvertBackMethod(TTo value, object parameter, CultureInfo culture);
        public ConvertMethod? ConvertFunc;
        public ConvertBackMethod? ConvertBackFunc;

        public GeneralConverter() : this((ConvertMethod?)null, (ConvertBackMethod?)null) { }
        public GeneralConverter(Func<TFrom, TTo> convertFunc) : this(convertFunc, null) { }
        /// <summary>
        /// The wrappers keep only the value. Parameter and culture are discarded.
        /// </summary>
        public GeneralConverter(Func<TFrom, TTo> convertFunc, Func<TTo, TFrom>? convertBackFunc) : this(convertFunc == null ? null : (a, b, c) => convertFunc.Invoke(a), convertBackFunc == null ? null : (a, b, c) => convertBackFunc.Invoke(a)) { }
        public GeneralConverter(Func<TFrom, object, TTo> convertFunc) : this(convertFunc, null) { }
        /// <summary>
        /// Keeps value and parameter, drops culture.
        /// </summary>
        public GeneralConverter(Func<TFrom, object, TTo> convertFunc, Func<TTo, object, TFrom>? convertBackFunc) : this(convertFunc == null ? null : (a, b, c) => convertFunc.Invoke(a, b), convertBackFunc == null ? null : (a, b, c) => convertBackFunc.Invoke(a, b)) { }
        public GeneralConverter(ConvertMethod convertFunc) : this(convertFunc, null) { }
        public GeneralConverter(ConvertMethod? convertFunc, ConvertBackMethod? convertBackFunc)
        {
            this.ConvertFunc = convertFunc;
            this.ConvertBackFunc = convertBackFunc;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.ConvertFunc == null)
                throw new NotSupportedException();
            // The cast throws InvalidCastException when the source value is not a TFrom, for
            // example a string bound through a converter whose TFrom is int. The TTo result is
            // returned boxed.
            return this.ConvertFunc.Invoke((TFrom)value, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.ConvertBackFunc == null)
                throw new NotSupportedException();
            // ConvertBack follows the same rule: the target value must be a TTo.
            return this.ConvertBackFunc.Invoke((TTo)value, parameter, culture);
        }
    }
}
