using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Utilities.Localization
{
    /// <summary>Static class that provides extension methods for using localizable values.</summary>
    public static class XLocalizableValue
    {
        /// <remarks/>
        public static TextBlock InitTextBlock(this TextBlock box, LocalizableValue value, string format = null)
        {
            // Thin wrapper so a TextBlock can be bound fluently. A null value throws
            // NullReferenceException.
            return value.InitTextBlock(box, format);
        }
    }
}
