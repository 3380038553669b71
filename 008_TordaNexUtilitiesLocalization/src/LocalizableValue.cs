/*
 * Holds a translatable string made of a default text and a localization key, and keeps its
 * displayed Text up to date. Setting a key registers the instance with Localizer under the
 * internal LocalizedText property; later writes to that property raise change notifications for
 * Text. Text and DefaultText pass through an optional post-processor. The culture-specific
 * ToString overloads instead look up a translation through XLocalization.Loc each time. The
 * binding helpers attach WPF targets one-way to Text, so they follow language changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TordaNex.Utilities.Localization
{
    using Common;

    /// <summary>
    /// Represents a translatable value
    /// </summary>
    [Serializable]
    public class LocalizableValue : BasicNotifyPropertyChanged, IFormattable
    {
        /// <summary>
        /// Shared across all instances and built on first access to Resources.
        /// </summary>
        static ResourceDictionary s_resources;
        /// <remarks/>
        public static ResourceDictionary Resources
        {
            get
            {
                if(s_resources == null)
                {
                    s_resources = new ResourceDictionary();
                    // Merges the dictionary at the pack URI built for Resources.xaml relative to
                    // LocalizableValue; DefaultTemplate is looked up in it.
                    s_resources.MergedDictionaries.Add(new ResourceDictionary { Source = XUri.MakePackUri("Resources.xaml", typeof(LocalizableValue)) });
                }
                return s_resources;
            }
        }

        /// <remarks/>
        public static DataTemplate DefaultTemplate
        {
            get { return (DataTemplate)Resources["LocalizableValueDataTemplate"]; }
        }

        /// <summary>
        /// Arbitrary tag carried with the value; it never affects Text.
        /// </summary>
        object m_value;
        /// <summary>
        /// Raw fallback text that Localize copies into m_text whenever a key is registered.
        /// </summary>
        string m_defaultText;
        string m_key;
        Converter<string, string> m_postProcessor;
        /// <summary>
        /// Raw current translation, stored before post-processing.
        /// </summary>
        string m_text;

        /// <remarks/>
        public LocalizableValue()
        { }

        /// <remarks/>
        public LocalizableValue(string key, Converter<string, string> postProcessor = null)
        {
            // The key doubles as the default text, so new LocalizableValue("Menu.File") shows
            // "Menu.File" until the localizer writes a translation.
            m_defaultText = key;
            m_text = m_defaultText;
            m_postProcessor = postProcessor;
            // Assigned through the property last, so registration happens only after the default
            // text and post-processor are set. A null key causes no registration.
            Key = key;
        }

        /// <remarks/>
        public LocalizableValue(string defaultText, string key, Converter<string, string> postProcessor = null)
        {
            m_defaultText = defaultText;
            m_text = m_defaultText;
            m_postProcessor = postProcessor;
            Key = key;
        }

        /// <remarks/>
        public LocalizableValue(LocalizableValue other, Converter<string, string> postProcessor = null)
        {
            // The copied m_text is reset to the default text by Localize when the source has a
            // non-empty key.
            m_defaultText = other.m_defaultText;
            m_text = other.m_text;
            m_value = other.m_value;
            // A post-processor passed here takes precedence over the source's post-processor.
            m_postProcessor = postProcessor ?? other.m_postProcessor;
            Key = other.m_key;
        }

        /// <summary>
        /// Gets or sets the tag value
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set { SetAndRaisePropertyChangedIfNotEqual(ref m_value, value); }
        }

        /// <summary>
        /// Gets or sets the default text
        /// </summary>
        public string DefaultText
        {
            // The getter applies the post-processor, while the setter stores its value
            // unprocessed.
            get { return PostProcess(m_defaultText); }
            set
            {
                // A changed default triggers an unregister and re-register under the same key,
                // which also resets m_text to the new default.
                if(SetAndRaisePropertyChangedIfNotEqual(ref m_defaultText, value))
                    Localize(m_key, m_key);
            }
        }

        /// <summary>
        /// Gets or sets the localization key
        /// </summary>
        public string Key
        {
            get
            { return m_key; }
            set
            {
                // Captured before the assignment so that Localize knows a registration existed.
                var oldKey = m_key;
                // The comparison ignores case, so changing "menu.file" to "Menu.File" neither
                // raises a notification nor re-registers.
                if(SetAndRaisePropertyChangedIfNotEqual(ref m_key, value, StringComparison.OrdinalIgnoreCase))
                    Localize(oldKey, m_key);
            }
        }

        void Localize(string oldKey, string newKey)
        {
            // Unregistration is by instance, so the old key's value itself is only used to test
            // for emptiness.
            if(!string.IsNullOrEmpty(oldKey)) Localizer.UnregisterObject(this);
            if(!string.IsNullOrEmpty(newKey))
            {
                // Clears the previous key's translation before the new registration. When the new
                // key is empty, m_text keeps its previous value.
                m_text = m_defaultText;
                Localizer.RegisterObject(this, "LocalizedText", newKey, true);
            }
            OnPropertyChanged("Text");
        }

        /// <summary>
        /// Gets or sets the post-processing function to run on the text
        /// </summary>
        public Converter<string, string> PostProcessor
        {
            get { return m_postProcessor; }
            // Text is raised together with PostProcessor because Text depends on the
            // post-processor.
            set { SetAndRaisePropertyChangedIfNotEqual(ref m_postProcessor, value, "PostProcessor", "Text"); }
        }

        string PostProcess(string text)
        {
            // With no post-processor, the text passes through unchanged, including null.
            return m_postProcessor == null ? text : m_postProcessor(text);
        }

        /// <summary>
        /// Gets a post-processed, translated text
        /// </summary>
        public string Text { get { return PostProcess(m_text); } }

        /// <summary>
        /// Target of the Localizer registration made in Localize. Its setter also raises Text.
        /// </summary>
        internal string LocalizedText
        {
            get { return m_text; }
            set { SetAndRaisePropertyChangedIfNotEqual(ref m_text, value, "LocalizedText", "Text"); }
        }

        /// <summary>
        /// Returns the text localized formatted for a specific culture
        /// </summary>
        /// <param name="culture">Culture to localize</param>
        /// <returns>Localized text</returns>
        public string this[System.Globalization.CultureInfo culture]
        { get { return ToString(culture); } }

        /// <remarks/>
        [SuppressMessage("Microsoft.Contracts", "CC1036"), Pure]
        public override string ToString()
        {
            return Text;
        }

        /// <remarks/>
        [Pure]
        public string ToString(System.Globalization.CultureInfo culture)
        {
            // A null culture returns the current Text. Otherwise a fresh lookup for that culture,
            // using the key and the raw default, is post-processed; m_text is bypassed.
            return culture == null ? Text : PostProcess(XLocalization.Loc(m_defaultText, Key, culture));
        }

        string IFormattable.ToString(string format, IFormatProvider formatProvider)
        {
            // Through IFormattable, the format string is treated as a culture name.
            return ToString(format, formatProvider);
        }

        /// <remarks/>
        public string ToString(string cultureName, IFormatProvider formatProvider = null)
        {
            // A CultureInfo provider takes precedence over the name. For example, ("de-DE", fr-FR
            // culture) formats in French. An empty name with any other provider gives Text, and an
            // unknown name makes the CultureInfo constructor throw.
            var f = formatProvider as System.Globalization.CultureInfo;
            if(f != null) return ToString(f);
            if(string.IsNullOrEmpty(cultureName))
                return Text;
            return ToString(new System.Globalization.CultureInfo(cultureName));
        }

        /// <remarks/>
        public static implicit operator string(LocalizableValue localizable)
        {
            // A null instance converts to a null string.
            return localizable?.Text;
        }

        /// <remarks/>
        public TextBlock InitTextBlock(TextBlock box, string format)
        {
            SetBinding(box, TextBlock.TextProperty, format);
            return box;
        }

        /// <remarks/>
        public void SetBinding(FrameworkElement o, System.Windows.DependencyProperty p, string format = null)
        {
            // The binding is one-way to Text, so the target updates whenever Text change
            // notifications are raised.
            var binding = new System.Windows.Data.Binding("Text")
            {
                Source = this,
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            // StringFormat is set only for a non-empty format; otherwise the raw text is shown.
            if(!string.IsNullOrEmpty(format)) binding.StringFormat = format;
            o.SetBinding(p, binding);
        }

        /// <summary>
        /// Fits the Converter&lt;string, string&gt; post-processor signature. Only a leading letter
        /// is upper-cased, using the current culture: "file" becomes "File", while "1st" and empty
        /// or null input are returned as-is.
        /// </summary>
        public static string FirstCharacterUpper(string s)
        {
            if(!string.IsNullOrEmpty(s))
            {
                var c = s[0];
                if(char.IsLetter(c))
                    return char.ToUpper(c).ToString() + s.Substring(1);
            }
            return s;
        }

        public static string ToUpper(string s)
        {
            // Null-safe, and upper-cases with the current culture rather than the UI culture.
            return s?.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
