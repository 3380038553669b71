/*
 * Validates that input text parses as a number in the rule's culture and lies within an inclusive
 * range. Any failure, including null or non-string input, is reported as an invalid result
 * carrying a message from XLocalization.ReasonMessage. The constructor registers the rule with
 * Localizer.Current, when one exists, as a culture container.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Controls;

namespace TordaNex.Utilities.Localization
{
    /// <remarks/>
    public class LocalizedNumberValidationRule : ValidationRule, ICultureContainer
    {
        /// <summary>
        /// Captured from the UI culture when the rule is created.
        /// </summary>
        System.Globalization.CultureInfo m_culture = System.Globalization.CultureInfo.CurrentUICulture;
        double m_maximum = Double.MaxValue;
        double m_minimum = -Double.MaxValue;

        /// <remarks/>
        public LocalizedNumberValidationRule()
        {
            if(Localizer.Current != null)
                Localizer.Current.AddCultureContainer(this);
        }

        /// <remarks/>
        public System.Globalization.CultureInfo Culture
        {
            get { return m_culture; }
            set { m_culture = value; }
        }

        /// <remarks/>
        [SuppressMessage("Microsoft.Naming", "CA1720"), SuppressMessage("Microsoft.Naming", "CA1721")]
        public double Maximum
        {
            get { return m_maximum; }
            set { m_maximum = value; }
        }

        /// <remarks/>
        [SuppressMessage("Microsoft.Naming", "CA1720"), SuppressMessage("Microsoft.Naming", "CA1721")]
        public double Minimum
        {
            get { return m_minimum; }
            set { m_minimum = value; }
        }

        /// <remarks/>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A non-null Culture overrides the culture that WPF passes in.
            cultureInfo = Culture ?? cultureInfo;

            try
            {
                if(value == null) throw new ArgumentNullException("value");
                // Non-string values fail the cast. That exception is caught like every other.
                var dvalue = Double.Parse((string)value, NumberStyles.Number, cultureInfo);
                // Both bounds are inclusive: with Minimum 0 and Maximum 10, "10" passes and "10.5"
                // fails.
                if(dvalue < Minimum) throw new ArgumentOutOfRangeException(); // lower
                if(dvalue > Maximum) throw new ArgumentOutOfRangeException(); // upper
                return new ValidationResult(true, null);
            }
            catch(Exception e)
            {
                return new ValidationResult(false, XLocalization.ReasonMessage(e, false));
            }
        }
    }
}
