using System;
using System.Globalization;
using System.Text;

namespace TordaNex.Utilities.Localization
{
    public static class XLocalization
    {
        /// <summary>
        /// The text of <paramref name="key"/> from the current localizer, in the given culture or the
        /// current one; the default text while no localizer is set.
        /// </summary>
        public static string Loc(string defaultText, string key, CultureInfo culture = null)
        {
            var localizer = Localizer.Current;
            if (localizer == null)
                return defaultText;
            return culture == null ? localizer.LocalizeString(key, defaultText) : localizer.LocalizeString(culture, key, defaultText);
        }

        /// <summary>
        /// The exception's message, optionally followed by the messages of its inner exceptions and
        /// by its stack trace, one per line.
        /// </summary>
        public static string ReasonMessage(this Exception e, bool withInnerExceptions = false, bool withStackTrace = false)
        {
            var text = new StringBuilder(e.Message);
            for (var inner = withInnerExceptions ? e.InnerException : null; inner != null; inner = inner.InnerException)
                text.AppendLine().Append(inner.Message);
            if (withStackTrace && e.StackTrace != null)
                text.AppendLine().Append(e.StackTrace);
            return text.ToString();
        }
    }
}
