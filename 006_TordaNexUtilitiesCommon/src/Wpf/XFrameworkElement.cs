using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TordaNex.Utilities.Common.Wpf
{
    /// <summary>
    /// Contains useful extension methods for <see cref="FrameworkElement"/> type.
    /// </summary>
    public static class XFrameworkElement
    {
        /// <summary>
        /// Gets the template child with the given name and casts it to the desired type. (Should be used inside the OnApplyTemplate method.)
        /// </summary>
        /// <typeparam name="T">The type the template member to cast to.</typeparam>
        /// <param name="element">The parent element.</param>
        /// <param name="name">The name of the child.</param>
        /// <param name="elem">The required child.</param>
        /// <exception cref="ArgumentException">Exception will be thrown when there is no child with given name in the parent's template in the resources.</exception>
        public static void GetChild<T>(this Control element, string name, out T elem)
            where T : class
        {
            // FindName needs the control itself as the templated parent, and it only finds parts
            // after the template has been applied; a null Template throws NullReferenceException
            // here, not the documented ArgumentException.
            elem = (element.Template.FindName(name, element) as T)!;
            if (elem == null)
                throw new ArgumentException($"Template child {name} not found in template!", nameof(name));
        }

        /// <summary>
        /// Gets the <see cref="Typeface"/> corresponding the font properties of the given element. <see cref="TextElement"/> properties used in this method:
        /// <see cref="TextElement.FontFamily"/>,
        /// <see cref="TextElement.FontStyle"/>,
        /// <see cref="TextElement.FontWeight"/>,
        /// <see cref="TextElement.FontStretch"/>.
        /// </summary>
        /// <param name="elem">The element to query the <see cref="Typeface"/> for.</param>
        /// <returns></returns>
        public static Typeface GetTypeFace(this DependencyObject elem)
        {
            // All four values are read through the TextElement attached properties, so they follow
            // inheritance from ancestors even when the element itself does not declare them.
            return new Typeface(TextElement.GetFontFamily(elem), TextElement.GetFontStyle(elem), TextElement.GetFontWeight(elem), TextElement.GetFontStretch(elem));
        }
    }
}
