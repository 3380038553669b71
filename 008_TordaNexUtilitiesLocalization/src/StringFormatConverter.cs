/*
 * Shared binding converter that formats values with the localizer's culture. LocalizeAllElements
 * sets Instance.Culture on every language change, and that culture overrides the one the binding
 * passes in.
 */
using TordaNex.Utilities.Common;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TordaNex.Utilities.Localization
{
    public sealed class StringFormatConverter : BasicNotifyPropertyChanged, IValueConverter, ICultureContainer
    {
        private static readonly StringFormatConverter g_instance;

        private CultureInfo m_culture;

        public static StringFormatConverter Instance { get { return g_instance; } }

        public CultureInfo Culture
        {
            get { return this.m_culture; }
            set { this.SetAndRaisePropertyChangedIfNotEqual(ref m_culture, value); }
        }

        /// <summary>
        /// Created once in the static constructor, with the UI culture that is current when the
        /// class is first used.
        /// </summary>
        static StringFormatConverter()
        {
            g_instance = new StringFormatConverter
                {
                    Culture = CultureInfo.CurrentUICulture
                };
        }
        
        private StringFormatConverter() { }

        /// <summary>
        /// Example: value 1234.5 with parameter "{0:N2}" under de-DE gives "1.234,50".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cul = this.m_culture != null ? this.m_culture : culture;
            // A format string parameter formats the value; without one, ChangeType needs
            // IConvertible values.
            var format = parameter as string;
            if (!string.IsNullOrEmpty(format))
                return string.Format(cul, format, value);
            return System.Convert.ChangeType(value, targetType, cul);
        }

        /// <summary>
        /// The format parameter is ignored here, so a formatted string converts back only if
        /// ChangeType can parse it for targetType.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cul = this.m_culture != null ? this.m_culture : culture;
            return System.Convert.ChangeType(value, targetType, cul);
        }
    }
}
