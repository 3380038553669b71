/*
 * Represents one row of a localization table. A case-insensitive dictionary maps column names such
 * as "de", "de_ref", "ref" and "zh-CHS" to text, and the row also holds four fixed fields
 * (position, hint, priority, code) and a key. Language writes made through the properties and the
 * indexer go through SetValue. Outside initialization, SetValue stamps the language's "_ref"
 * column with the current English text, so a translation counts as current while that stamp still
 * equals English. The *_valid properties and GetTranslatedValue compare these columns, and every
 * change raises PropertyChanged under the column name and under its upper-case form. Reads go
 * through GetValue, which can derive a missing Simplified or Traditional Chinese column from the
 * other one through the Win32 LCMapString call. A static constructor builds the table of known
 * column names from the runtime's neutral cultures, and ReadXml/WriteXml store the fixed fields as
 * attributes and each non-empty column as a child element.
 */
using System.Linq;
using TordaNex.Utilities.Common;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;


using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Windows;

namespace TordaNex.Utilities.Localization
{
    /// <summary>
    /// Localization table entry containing a column for every language and a reference column ("_ref")
    /// for every language to decide whether a translation is up-to-date.
    /// It is a ICloneable (deep copy, see Clone()) and can be serialized by XmlSerializer.
    /// </summary>
    [XmlRoot(XmlTag)]
    public class FileBasedLocalizerElement : BasicNotifyPropertyChanged, ICloneable, IXmlSerializable
    {
        /// <summary>
        /// Name of the XML root tag.
        /// </summary>
        public const string XmlTag = "LocalizationTableEntry";

        /// <summary>
        /// Holds the Win32 LCMapString import and its flag set. In this file TryMapString is the
        /// only caller, and it only ever passes one of the two Chinese script flags.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// LCMapString returns the number of characters written to lpDestStr, or zero on
            /// failure. TryMapString uses that count to cut the result out of its oversized buffer.
            /// It always passes a nonzero destination size, so the call maps the text rather than
            /// only reporting the size it would need.
            /// </summary>
            [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
            [SuppressUnmanagedCodeSecurity]
            public static extern int LCMapString(
                int locale, // Locale identifier (LCID) to use for text mapping.
                DwMapFlags dwMapFlags, // Flags indicating type of transformation to use.
                string lpSrcStr, // Pointer to source string to be mapped.
                int cchSrc, // Number of characters in source string.
                [MarshalAs(UnmanagedType.LPArray)] char[] lpDestStr, // Pointer to destination buffer. If the function is successful, it points to the mapped string.
                int cchDest); // Size, in characters, of the destination buffer.

            /// <summary>
            /// Bit flags that can be combined with | for the dwMapFlags argument.
            /// </summary>
            [Flags]
            public enum DwMapFlags : uint
            {
                /// <summary>
                /// Uses byte reversal.
                /// </summary>
                LCMAP_BYTEREV = 0x00000800,
                /// <summary>
                /// Maps single-byte characters into their double-byte equivalents.
                /// </summary>
                LCMAP_FULLWIDTH = 0x00800000,              // map single byte to double byte
                /// <summary>
                /// Maps double-byte characters into their single-byte equivalents.
                /// </summary>
                LCMAP_HALFWIDTH = 0x00400000,              // map double byte to single byte
                /// <summary>
                /// Maps Katakana characters into their Hiragana equivalents.
                /// </summary>
                LCMAP_HIRAGANA = 0x00100000,               // map katakana to hiragana
                /// <summary>
                /// Maps Hiragana characters into their Katakana equivalents.
                /// </summary>
                LCMAP_KATAKANA = 0x00200000,               // map hiragana to katakana
                /// <summary>
                /// Use linguistic rules for casing.
                /// </summary>
                LCMAP_LINGUISTIC_CASING = 0x01000000,           // use linguistic rules for casing
                /// <summary>
                /// Maps characters to lowercase.
                /// </summary>
                LCMAP_LOWERCASE = 0x00000100,              // lower case letters
                /// <summary>
                /// Generates the sort key for the string and returns it
                /// instead of mapping the string (LCMAP_BYTEREV is not supported).
                /// </summary>
                LCMAP_SORTKEY = 0x00000400,              // WC sort key (normalize)
                /// <summary>
                /// Maps characters to uppercase.
                /// </summary>
                LCMAP_UPPERCASE = 0x00000200,              // upper case letters
                /// <summary>
                /// Maps Traditional Chinese characters to Simplified Chinese.
                /// </summary>
                LCMAP_SIMPLIFIED_CHINESE = 0x02000000,
                /// <summary>
                /// Maps Simplified Chinese characters to Traditional Chinese.
                /// </summary>
                LCMAP_TRADITIONAL_CHINESE = 0x04000000,

                /// <summary>
                /// Ignore case.
                /// </summary>
                NORM_IGNORECASE = 0x00000001,  // ignore case
                /// <summary>
                /// Ignore kanatype.
                /// </summary>
                NORM_IGNOREKANATYPE = 0x00010000,  // ignore kanatype
                /// <summary>
                /// Ignore kashida characters.
                /// </summary>
                NORM_IGNOREKASHIDA = 0x00040000,  // ignore kashida chars (Arabic only)
                NORM_IGNORENONSPACE = 0x00000002,  // ignore nonspacing chars
                /// <summary>
                /// Ignore symbols.
                /// </summary>
                NORM_IGNORESYMBOLS = 0x00000004,  // ignore symbols
                NORM_IGNOREWIDTH = 0x00020000,  // ignore width
                SORT_STRINGSORT = 0x00001000,  // use string sort method
            }
        }

        /// <summary>
        /// Registry of every column name the element knows. Keys are compared with the
        /// SortedDictionary default string comparer, which is case-sensitive. It holds one entry
        /// per neutral culture name (e.g. "de"), one per reference column (e.g. "de_ref"), and then
        /// Position, LocalizationHint, Priority and Code. GetTranslatedValue rejects culture names
        /// that are missing here. The indexer setter writes directly only to names found here;
        /// every other name goes through reflection.
        /// </summary>
        private static readonly SortedDictionary<string, FileBasedLocalizerElementPropertyInfo> Props = 
            new SortedDictionary<string, FileBasedLocalizerElementPropertyInfo>();
        /// <summary>
        /// Every entry of Props (language, reference and fixed fields), as handed out by
        /// GetProperties.
        /// </summary>
        private static readonly PropertyInfo[] PropInfos;
        /// <summary>
        /// Only the language and "_ref" entries, captured before the four fixed fields are added to
        /// Props.
        /// </summary>
        internal static readonly PropertyInfo[] LangPropInfos;

        /// <summary>
        /// Builds Props from the runtime's neutral cultures in two passes: plain names first,
        /// "_ref" names second. It then snapshots the two arrays. Static field initializers run
        /// before this body, so Props already exists here. Props.Add throws on a repeated key,
        /// which would surface as a TypeInitializationException on first use of the type.
        /// </summary>
        static FileBasedLocalizerElement()
        {
            // "en" is already neutral, so TransformToPropertyCulture returns it unchanged.
            // GetTranslatedValue substitutes this culture for null or invariant input.
            DefaultCulture = TransformToPropertyCulture(new CultureInfo("en"));
            // These two cultures supply the LCIDs that TryMapString passes to LCMapString for the
            // two Chinese conversions.
            SimplifiedChineseCulture = CultureInfo.GetCultureInfo("zh-CN");
            TraditionalChineseCulture = CultureInfo.GetCultureInfo("zh-TW");

            var allCultureNames = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            foreach (var ci in allCultureNames)
            {   // Use all languages except legacy languages
                // Cultures whose English name ends in ") Legacy" are skipped. So are cultures with
                // an empty Name, such as the invariant culture, which would otherwise add an empty
                // column name.
                if (!ci.EnglishName.EndsWith(") Legacy") && !string.IsNullOrEmpty(ci.Name))
                {
                    // InternalPropName turns "zh-Hans"/"zh-Hant" into "zh-CHS"/"zh-CHT". Every
                    // other culture name is kept exactly as the culture reports it, including
                    // case.
                    string propName = InternalPropName(ci.Name);
                    Props.Add(propName, new FileBasedLocalizerElementPropertyInfo(propName));
                }
            }

            foreach (var ci in allCultureNames)
            {   // Use all languages except legacy languages
                if (!ci.EnglishName.EndsWith(") Legacy") && !string.IsNullOrEmpty(ci.Name))
                {
                    // Example: "de" yields "de_ref", while "zh-Hant" plus "_ref" is mapped to
                    // "zh-CHT_ref".
                    string refPropName = InternalPropName(ci.Name + "_ref");
                    Props.Add(refPropName, new FileBasedLocalizerElementPropertyInfo(refPropName));
                }
            }
            // A SortedDictionary enumerates in key order, so this array lists the columns sorted
            // by name, not in the order of the two loops.
            LangPropInfos = Props.Select(propPair => (PropertyInfo) propPair.Value).ToArray();
            // The fixed fields are registered only now, so LangPropInfos leaves them out while
            // PropInfos includes them.
            Props.Add("Position", new FileBasedLocalizerElementPropertyInfo("Position"));
            Props.Add("LocalizationHint", new FileBasedLocalizerElementPropertyInfo("LocalizationHint"));
            Props.Add("Priority", new FileBasedLocalizerElementPropertyInfo("Priority"));
            Props.Add("Code", new FileBasedLocalizerElementPropertyInfo("Code"));

            PropInfos = Props.Select(propPair => (PropertyInfo) propPair.Value).ToArray();
        }

        /// <summary>
        /// Returns the same cached array on every call; all callers share one instance.
        /// </summary>
        public static PropertyInfo[] GetProperties()
        {
            return PropInfos;
        }

        /// <summary>
        /// Returns the same cached array of language and reference columns on every call.
        /// </summary>
        public static PropertyInfo[] GetLanguageProperties()
        {
            return LangPropInfos;
        }

        /// <summary>
        /// Backing store for every language and reference column, keyed by names such as "de",
        /// "de_ref", "ref" or "zh-CHS". The ignore-case comparer lets "DE" and "de" reach the same
        /// entry. The dictionary also serves as the lock object for GetValue and SetValue. ReadXml
        /// can leave a "#comment" entry here, which WriteXml writes back as an XML comment.
        /// </summary>
        private readonly Dictionary<string, string> m_dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Standard until a setter or ReadXml replaces it.
        /// </summary>
        private LocalizationPriority m_priority = LocalizationPriority.Standard;

        public FileBasedLocalizerElement()
        {
        }

        /// <summary>
        /// Copies the given entries into a fresh ignore-case dictionary, so later writes to either
        /// element leave the other untouched. Clone relies on this.
        /// </summary>
        protected FileBasedLocalizerElement(Dictionary<string, string> values)
        {
            m_dict = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
        }

        private string m_localizationHint;

        /// <summary>
        /// Notifies only when the value really differs; string == is ordinal, so a change in case
        /// alone still counts. The indexer, GetPropertyValue and SetPropertyValue also reach this
        /// property under the alias "Description".
        /// </summary>
        public string LocalizationHint
        {
            get { return m_localizationHint; }
            set
            {
                if (LocalizationHint == value)
                {
                    return;
                }
                string oldValue = m_localizationHint;
                m_localizationHint = value;
                // OnModified raises PropertyChanged for "LocalizationHint" and again for its
                // upper-case form.
                OnModified("LocalizationHint", null, oldValue, value);
            }
        }

        private string m_position;

        /// <summary>
        /// Follows the same change guard as LocalizationHint. ReadXml sets the backing field
        /// directly, so loading raises no event.
        /// </summary>
        public string Position
        {
            get { return m_position; }
            set
            {
                if (Position == value)
                {
                    return;
                }
                string oldValue = m_position;
                m_position = value;
                OnModified("Position", null, oldValue, value);
            }
        }

        private string m_code;

        /// <summary>
        /// WriteXml saves a non-empty Code as an attribute with newlines reduced to "\n". ReadXml
        /// trims it and turns "\n" back into the platform newline.
        /// </summary>
        public string Code
        {
            get { return m_code; }
            set 
            {
                if (Code == value)
                {
                    return;
                }
                string oldValue = m_code;
                m_code = value;
                OnModified("Code", null, oldValue, value);
            }
        }

        /// <summary>
        /// The enum is compared with ==, and OnModified receives the boxed old and new values.
        /// </summary>
        public LocalizationPriority Priority
        {
            get { return m_priority; }
            set
            {
                if (Priority == value)
                {
                    return;
                }
                var oldValue = m_priority;
                m_priority = value;
                OnModified("Priority", null, oldValue, value);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. ReadXml fills it from the Key
        /// attribute, or with an empty string when that attribute is absent.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Returns or sets the translation for specified neutral culture name (c.f. <see cref="CultureInfo.Name"/>).
        /// "CHS" and "CHT" may be used as neutral culture names but may not be native .net cultures.
        /// </summary>
        /// <param name="neutralCulturesName">Neutral culture name (c.f. <see cref="CultureInfo.Name"/>)</param>
        /// <returns>Translation</returns>
        /// <remarks>Raises cref="PropertyChanged" with the property lang and the name of the property associated with of the property lang valid or not.
        /// The name of that property is the neutral culture name (to upper; minus "-" replaced by "_")
        /// and the suffix "_valid" for example "EN_valid".
        /// If a translation stands valid (for example: EN and EN_Ref equals in case insensitive ordinal comparison) or not (includung no content).
        /// The suffix "_ref" is the name of the property to set the reference for the standard language "EN" (en, en-us).
        /// </remarks>
        /// <example>
        ///  Usage: <code>element["EN"] = "value"; string x = element["EN"];
        /// or element["EN_ref"] = "value"; string x = element["EN_ref"];</code>
        /// </example>
        public string this[string neutralCulturesName]
        {
            // The fixed-field names are matched case-insensitively through ToLowerInvariant;
            // everything else is treated as a column. A null name throws at ToLowerInvariant. An
            // empty name reaches GetTranslatedValue and yields Default.
            get
            {
                switch (neutralCulturesName.ToLowerInvariant())
                {
                    case "description":
                    case "localizationhint":
                        return LocalizationHint;
                    case "position":
                        return Position;
                    case "code":
                        return Code;

                    default:
                        // Reference columns such as "DE_ref" are returned as stored.
                        if (neutralCulturesName.EndsWith("_ref", StringComparison.OrdinalIgnoreCase))
                            return GetValue(neutralCulturesName);
                        // With fallback off, GetTranslatedValue always returns the stored text (or
                        // the text derived for Chinese), whether it is current or stale. A name
                        // that is not a culture makes new CultureInfo throw
                        // CultureNotFoundException. A culture without a column gives an
                        // ArgumentException.
                        return GetTranslatedValue(neutralCulturesName, false);
                }

            }
            // A null or empty name writes the English column. Example: element["de"] matches Props
            // directly. element["DE"] misses the case-sensitive Props lookup and reaches the DE
            // property by reflection, which still stores into "de".
            set
            {
                if (string.IsNullOrEmpty(neutralCulturesName))
                {
                    Default = value;
                    return;
                }

                switch (neutralCulturesName.ToLowerInvariant())
                {
                    case "description":
                    case "localizationhint":
                        LocalizationHint = value;
                        return;
                    case "position":
                        Position = value;
                        return;
                    case "code":
                        Code = value;
                        return;
                    default:
                        // Maps "zh-Hans"/"zh-Hant" names before the Props lookup; other names pass
                        // unchanged.
                        neutralCulturesName = InternalPropName(neutralCulturesName);
                        if (Props.ContainsKey(neutralCulturesName))
                        {
                            SetValue(neutralCulturesName, value);
                            return;
                        }

                        // Looks for a public instance string property with exactly this name and
                        // no index parameters, such as DE or DE_ref. The fixed fields were already
                        // handled by the cases above.
                        PropertyInfo propInfo = GetType().GetProperty(neutralCulturesName,
                                                                      BindingFlags.SetProperty |
                                                                      BindingFlags.Public | BindingFlags.Instance, null,
                                                                      typeof (string), new Type[0], null);
                        if (propInfo == null)
                        {
                            // Thrown for names that are neither registered columns nor matching
                            // properties, for example "XX".
                            throw new ArgumentException(
                                string.Format("Property named \"{0}\" not found in type {1}!", neutralCulturesName,
                                              GetType()), neutralCulturesName);
                        }
                        propInfo.SetValue(this, value, null);
                        return;
                }
            }
        }

        /// <summary>
        /// The English column "en", the base text that every other language's stamp is compared
        /// against. Setting it goes through SetValue, which raises the *_valid notifications for
        /// the whole list.
        /// </summary>
        [XmlIgnore]
        public string Default
        {
            get { return GetValue("en"); }
            set { SetValue("en", value); }
        }

        /// <summary>
        /// The English reference, stored under the column "ref". When that column is empty or
        /// absent it falls back to Default, so IsTranslationUpToDate has a reference whenever
        /// English text exists.
        /// </summary>
        [XmlIgnore]
        public string Reference
        {
            get 
            {
                // GetValue returns an empty string for an absent "ref" column, which makes the
                // getter fall back to Default.
                string refValue = GetValue("ref");
                if (string.IsNullOrEmpty(refValue))
                {
                    return Default;
                }
                else
                {
                    return refValue;
                }
            }
            set { SetValue("ref", value); }
        }

        /// <summary>
        /// Only emptiness counts here: a whitespace-only string is a valid translation.
        /// </summary>
        private static bool IsValidTranslation(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Walks up the parent chain until it reaches a neutral culture. Example: "de-AT" has the
        /// parent "de", which is neutral, so "de" is returned. The self-parent test stops the loop
        /// at the invariant culture, whose Parent is itself. A null argument is returned as null.
        /// </summary>
        public static CultureInfo TransformToPropertyCulture(CultureInfo info)
        {
            if (info != null)
            {
                while (info.Parent != null && !info.IsNeutralCulture && !Equals(info.Parent, info))
                {
                    info = info.Parent;
                }
            }
            return info;
        }

        /// <summary>
        /// A null or empty name returns Default without building a culture. Any other name must be
        /// a valid culture name, or the CultureInfo constructor throws.
        /// </summary>
        public string GetTranslatedValue(string cultureName, bool fallback = true)
        {
            if (string.IsNullOrEmpty(cultureName))
            {
                return Default;
            }
            return GetTranslatedValue(new CultureInfo(cultureName), fallback);
        }

        /// <summary>
        /// Passes Reference, the English reference text, as the value that the language's stamp
        /// must match.
        /// </summary>
        public string GetTranslatedValue(CultureInfo culture, bool fallback = true)
        {
            return GetTranslatedValue(culture, Reference, false, fallback);
        }

        /// <summary>
        /// Resolves the culture to its neutral column and reads it. The text is returned when it is
        /// non-empty and either isGenericReference is set or the column's "_ref" stamp still
        /// matches reference; a missing stamp counts as current. Otherwise, with fallback on, the
        /// method returns the reference text, or the English column when the reference is blank.
        /// With fallback off, the stored text comes back unchanged.
        /// </summary>
        public string GetTranslatedValue(CultureInfo culture, string reference, bool isGenericReference, bool fallback = true)
        {
            // Null and the invariant culture both mean English.
            if (culture == null || culture.Equals(CultureInfo.InvariantCulture))
            {
                culture = DefaultCulture;
            }
            else
            {
                culture = TransformToPropertyCulture(culture);
            }

            // Example: "de-CH" becomes the column "de", and a culture named "zh-Hant" becomes
            // "zh-CHT".
            var propName = InternalPropName(culture.Name);
            FileBasedLocalizerElementPropertyInfo info;
            if (!Props.TryGetValue(propName, out info))
            {
                // Reached for cultures that have no column in Props, such as the ones filtered out
                // in the static constructor.
                throw new ArgumentException(string.Format("Unsupported culture: \"{0}\"!", propName), "culture");
            }

            string translation = GetValue(propName);
            if (IsValidTranslation(translation))
            {
                if (isGenericReference)
                {
                    return translation;
                }

                string refValue;
                // IsTranslationUpToDate returns null when the language has no stamp but a
                // reference exists, and "!= false" treats that case as current. Trace: de="Hallo",
                // de_ref="Hello" and reference "Hello" give true, so "Hallo" is returned. After
                // English changes to "Hi", de_ref="Hello" no longer equals "Hi", so the result is
                // false and control falls through.
                if (IsTranslationUpToDate(propName, reference, out refValue) != false)
                {
                    return translation;
                }
            }
            if (fallback)
            {
                // For English itself, a blank reference keeps the stored English text.
                if (propName == "en")
                {
                    return string.IsNullOrEmpty(reference) ? translation : reference;
                }
                else
                {
                    // Example: the German text is stale and the reference is "Hi", so "Hi" is
                    // shown instead of the outdated German text.
                    if (!string.IsNullOrEmpty(reference))
                    {
                        return reference;
                    }
                    // With a blank reference, retries once for English with fallback off. That
                    // call returns whatever the "en" column holds, and passing false keeps it from
                    // recursing again.
                    return GetTranslatedValue((CultureInfo)null, reference, isGenericReference, false);
                }
            }
            // Reached only with fallback off: the stored text is returned even when it is stale or
            // empty.
            return translation;
        }

        /// <summary>
        /// Reads the language's stamp ("ref" for English, "&lt;lang&gt;_ref" otherwise) and
        /// compares it with reference, ordinally and case-sensitively, after mapping platform
        /// newlines to "\n" on both sides. Returns null when no stamp exists but a reference does,
        /// true when both are blank, and the comparison result otherwise. refValue hands the stamp
        /// back to the caller.
        /// </summary>
        private bool? IsTranslationUpToDate(string culture, string reference, out string refValue)
        {
            var refColumn = (culture == "en") ? "ref" : culture + "_ref";
            refValue = GetValue(refColumn);
            // A blank argument means the element's own English reference.
            if (string.IsNullOrEmpty(reference))
            {
                reference = Reference;
            }

            if (string.IsNullOrEmpty(refValue))
            {
                if (!string.IsNullOrEmpty(reference))
                {
                    return null;
                }

                // reference is also null - up-to-date
                return true;
            }
            // Example (Windows, where the platform newline is "\r\n"): the stamp "a\r\nb" and the
            // reference "a\nb" compare equal after normalization.
            return string.Equals(refValue.Replace(Environment.NewLine, "\n"), reference.Replace(Environment.NewLine, "\n"));
        }

        /// <summary>
        /// Translation for the culture of Localizer.Current, with fallback on, so missing or stale
        /// text yields the English reference instead.
        /// </summary>
        public string Current
        {
            get
            {
                return GetTranslatedValue(Localizer.Current.Culture.Name);
            }
        }
        
        /// <summary>
        /// Uses the Traditional Chinese culture's LCID as the mapping locale.
        /// SimplifiedChineseCulture plays that role for the opposite direction.
        /// </summary>
        private static bool TryConvertToSimplifiedChinese(string traditionalChineseText, out string simplifiedChineseText)
        {
            return TryMapString(TraditionalChineseCulture, NativeMethods.DwMapFlags.LCMAP_SIMPLIFIED_CHINESE, traditionalChineseText, out simplifiedChineseText);
        }

        private static bool TryConvertToTraditionalChinese(string simplifiedChineseText, out string traditionalChineseText)
        {
            return TryMapString(SimplifiedChineseCulture, NativeMethods.DwMapFlags.LCMAP_TRADITIONAL_CHINESE, simplifiedChineseText,
                                out traditionalChineseText);
        }

        /// <summary>
        /// Unwraps the culture to its LCID for the native call.
        /// </summary>
        private static bool TryMapString(CultureInfo ci, NativeMethods.DwMapFlags mapFlags, string source, out string result)
        {
            return TryMapString(ci.LCID, mapFlags, source, out result);
        }

        /// <summary>
        /// Converts text through LCMapString with the given flags. Empty or null input counts as
        /// success and comes back unchanged. Example: a 3-character source gets a 6-character
        /// buffer; if the call reports 3 characters, exactly those 3 form the result. A zero or
        /// negative return is reported as failure, with a null result.
        /// </summary>
        private static bool TryMapString(int lcid, NativeMethods.DwMapFlags mapFlags, string source, out string result)
        {
            if (string.IsNullOrEmpty(source))
            {
                result = source;
                return true;
            }

            var buffer = new char[source.Length*2];
            // Mystery at least with Chinese Simplified and Traditional as well as LCID 936.
            // The buffer for the result has to be the size of the source string for unknown reasons.
            // One of the few cases the Win32 API does not fail if the return value (the required size) is larger
            // than the buffer size but smaller than the size you need to provide for a succesful call.
            // Added a buffer with twice the size of the string.
            int len = NativeMethods.LCMapString(lcid, mapFlags, source, source.Length, buffer, buffer.Length);
            // The native call returns the number of characters written, zero on failure. That count sizes the
            // result, so only the mapped part of the oversized buffer is copied.
            if (len <= 0)
            {
                result = null;
                return false;
            }

            result = new string(buffer, 0, len);
            return true;
        }

        /// <summary>
        /// Shows an interactive round trip through both conversions in modal message boxes: first
        /// the input, then its Traditional form, then the Simplified form of that next to the input
        /// for comparison. A failed conversion shows an error box instead. It touches no element
        /// state.
        /// </summary>
        public static void TestChinese()
        {
            var simplifiedChinese = new string(new[] { '電', '視', '为' });
            MessageBox.Show(simplifiedChinese, "Simplified chinese");
            string traditionalChinese;
            if (TryConvertToTraditionalChinese(simplifiedChinese, out traditionalChinese))
            {
                MessageBox.Show(traditionalChinese + " last character should be: 為", "Traditional chinese");
                string simplifiedChineseAgain;
                if (TryConvertToSimplifiedChinese(traditionalChinese, out simplifiedChineseAgain))
                {
                    MessageBox.Show(simplifiedChineseAgain + "\nTest string: " + simplifiedChinese, "Simplified chinese");
                }
                else
                {
                    MessageBox.Show("Error converting back to simplified chinese!");
                }
            }
            else
            {
                MessageBox.Show("Error converting to traditional chinese!");
            }
        }

        /// <summary>
        /// Raises PropertyChanged for propName and for its upper-case, underscore form, e.g. "de"
        /// and "DE". This way bindings to either the column name or the typed property are
        /// refreshed.
        /// </summary>
        public void OnModified(string propName, object indexOrId, object oldValue, object newValue)
        {
            OnPropertyChanged(propName, GetPropertyNameForCultureName(propName));
        }

        /// <summary>
        /// Copies the column dictionary through the protected constructor, then the four fixed
        /// fields. The new instance has no subscribers yet, so those setters notify nobody. Key and
        /// IsInit are not carried over and keep their defaults.
        /// </summary>
        public object Clone()
        {
            // Property Position, LocalizationHint, Priority and Code also need to be cloned, they are not part of the dictionary.
            return new FileBasedLocalizerElement(m_dict)
                       {
                           LocalizationHint = LocalizationHint,
                           Position = Position,
                           Priority = Priority,
                           Code = Code
                       };
        }

        /// <summary>
        /// Unlike the indexer, this matches names with exact case. Any name other than the fixed
        /// fields is read as a column with Chinese derivation on. Priority comes back boxed.
        /// </summary>
        internal object GetPropertyValue(string prop)
        {
            switch (prop)
            {
                case "Priority":
                    return Priority;
                case "Position":
                    return Position;
                case "Description":
                case "LocalizationHint":
                    return LocalizationHint;
                case "Code":
                    return Code;
                default:
                    return GetValue(prop);
            }
        }

        /// <summary>
        /// Shorthand that enables Chinese derivation.
        /// </summary>
        internal string GetValue(string prop)
        {
            return GetValue(prop, true);
        }

        /// <summary>
        /// Special handling for Hant and Hans that don't really represent xml:lang values any more but helped with 2.x compatibility.
        /// </summary>
        private static string InternalPropName(string prop)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }
            // This length and fourth-character test lets most names skip the lower-case switch.
            // Example: "zh-Hant_ref" (11 characters, fourth 'H') becomes "zh-CHT_ref". "kok_ref"
            // has '_' in that position and is returned as is.
            if (prop.Length >= 7 && (prop[3] == 'H' || prop[3] == 'h'))
            {
                switch (prop.ToLowerInvariant())
                {
                    case "zh-hant":   return "zh-CHT";
                    case "zh-hans":   return "zh-CHS";
                    case "zh-hant_ref": return "zh-CHT_ref";
                    case "zh-hans_ref": return "zh-CHS_ref";
                }
            }
            return prop;
        }

        /// <summary>
        /// Internal method used by <see cref="GetPropertyValue"/> and <see cref="GetTranslatedValue(CultureInfo,String,Boolean,Boolean)"/>.
        /// </summary>
        internal string GetValue(string prop, bool autoTranslateChinese)
        {
            // Names are normalized first, so reading "zh-Hans" returns the "zh-CHS" column.
            prop = InternalPropName(prop);
            // Monitor locks are reentrant for the same thread, so the nested GetValue calls below
            // do not block.
            lock (m_dict)
            {
                string translation;
                // Only an absent key triggers Chinese derivation. A key stored as an empty string
                // returns that empty string.
                if (m_dict.TryGetValue(prop, out translation))
                {
                    return translation;
                }

                if (autoTranslateChinese)
                {
                    switch (prop)
                    {
                        // Example: reading "zh-CHS" when only "zh-CHT" is stored returns a
                        // converted copy without storing it, so every such read converts again.
                        case "zh-CHS":
                            // Try to translate from traditional to simplified chinese:
                            var traditionalChinese = GetValue("zh-CHT", false); // Dont create an infinite loop
                            if (IsValidTranslation(traditionalChinese)) 
                            {
                                string simplifiedChineseText;
                                if (TryConvertToSimplifiedChinese(traditionalChinese, out simplifiedChineseText))
                                {
                                    return simplifiedChineseText;
                                }
                            }
                            break;
                        case "zh-CHT":
                            // Try to translate from simplified to traditional chinese:
                            var simplifiedChinese = GetValue("zh-CHS", false); // Dont create an infinite loop
                            if (IsValidTranslation(simplifiedChinese))
                            {
                                string traditionalChineseText;
                                if (TryConvertToTraditionalChinese(simplifiedChinese, out traditionalChineseText))
                                {
                                    return traditionalChineseText;
                                }
                            }
                            break;
                    }
                }

                // An absent column reads as an empty string, and so does a Chinese column whose
                // derivation failed.
                return string.Empty;
            }
        }

        /// <summary>
        /// While true, SetValue skips writing the "&lt;lang&gt;_ref" stamp, so loaded values are
        /// not marked as matching the current English text. ReadXml sets it around its
        /// child-element loop.
        /// </summary>
        [XmlIgnore]
        public bool IsInit { get; set; }

        /// <summary>
        /// For example "de" becomes "DE_valid", whatever the current culture.
        /// </summary>
        private static string ValidPropNameFromLanguage(string lang)
        {
            return lang.ToUpperInvariant().Replace("-", "_") + "_valid";
        }

        /// <summary>
        /// Exact-case dispatch that mirrors GetPropertyValue. The casts throw InvalidCastException
        /// when newValue has the wrong type, for example an int for Position. Fixed fields always
        /// report true; columns report whether SetValue changed anything.
        /// </summary>
        internal bool SetPropertyValue(string prop, object newValue)
        {
            switch (prop)
            {
                case "Priority":
                    Priority = (LocalizationPriority)newValue;
                    return true;
                case "Position":
                    Position = (string)newValue;
                    return true;
                case "Description":
                case "LocalizationHint":
                    LocalizationHint = (string)newValue;
                    return true;
                case "Code":
                    Code = (string)newValue;
                    return true;
                default:
                    return SetValue(prop, (string)newValue);
            }
        }

        /// <summary>
        /// Stores one column and keeps the reference stamps and validity notifications in step. It
        /// returns false and does nothing when the column is absent and the new value is empty, or
        /// when the value is ordinally unchanged. A "&lt;lang&gt;_ref" write announces
        /// "&lt;LANG&gt;_valid", and an "en" write announces every listed *_valid property, because
        /// all stamps are judged against English. Any other language write, outside IsInit and
        /// except "ref", stamps "&lt;lang&gt;_ref" with the current English text.
        /// </summary>
        internal bool SetValue(string prop, string newValue)
        {
            prop = InternalPropName(prop);
            bool autoCreateRefDefault = false;
            string refColumn = null;
            string validColumn;
            bool resetValidOnAllColumns = false;
            string oldValue;
            string englishLang = null;
            string currentRefValue = null;

            // All dictionary changes happen under the lock. Most notifications are raised after it
            // is released, using the values captured in these locals.
            lock (m_dict)
            {
                bool hadPreviousValue = m_dict.TryGetValue(prop, out oldValue);
                // Clearing a column that was never set is a no-op, so no empty entry is created.
                if (!hadPreviousValue && string.IsNullOrEmpty(newValue))
                {
                    return false;
                }

                if (hadPreviousValue && string.Equals(oldValue, newValue))
                {
                    return false;
                }
                // A null or empty value for an existing column is stored as such; WriteXml later
                // leaves it out.
                m_dict[prop] = newValue;
                if (prop.EndsWith("_ref", StringComparison.OrdinalIgnoreCase))
                {
                    // Example: "zh-CHS_ref" gives the base "zh-CHS" and the notification name
                    // "ZH_CHS_valid".
                    string basePropName = prop.Substring(0, prop.Length - 4);
                    validColumn = ValidPropNameFromLanguage(basePropName);
                    // This handler call runs while m_dict is still locked, unlike the
                    // notifications after the lock block.
                    OnPropertyChanged(validColumn);
                }
                else
                {
                    // Matches "en" in any case. The English reference column "ref" does not match
                    // and takes the else branch, which skips stamping for it.
                    if ("EN".Equals(prop, StringComparison.OrdinalIgnoreCase))
                    {
                        // Changing the standard culture affects the validity of all other cultures
                        resetValidOnAllColumns = true;
                        validColumn = null;
                    }
                    else
                    {
                        validColumn = ValidPropNameFromLanguage(prop);

                        // Special handling only if we're not initializing the values; the English
                        // reference "ref" has no reference of its own:
                        if (!IsInit && !"ref".Equals(prop, StringComparison.OrdinalIgnoreCase))
                        {
                            refColumn = prop + "_ref";

                            englishLang = Default;
                            // Trace: English is "Hello" and DE is set to "Hallo", so "de_ref"
                            // becomes "Hello" and DE_valid reads true. When EN later becomes "Hi",
                            // DE_valid turns false ("Hello" is not "Hi") until DE is edited again
                            // and the stamp is refreshed. The stamp is written straight into
                            // m_dict, so no recursive SetValue runs.
                            if (!m_dict.TryGetValue(refColumn, out currentRefValue) || !string.Equals(currentRefValue, englishLang)) // Automatically set default as reference value for other languages
                            {
                                m_dict[refColumn] = englishLang;
                                autoCreateRefDefault = true;
                            }
                        }
                    }
                }
            }

            // Announces the written column under its stored name and its upper-case form, e.g.
            // "de" and "DE".
            OnModified(prop, null, oldValue, newValue);
            if (autoCreateRefDefault)
            {
                // Reports the new stamp with its previous value, which is null when the column had
                // none.
                OnModified(refColumn, null, currentRefValue, englishLang);
                
                if (!string.IsNullOrEmpty(validColumn))
                {
                    OnPropertyChanged(validColumn);
                }
            }
            if (resetValidOnAllColumns)
            {

                // OnPropertyChanged raises the first name and then each following name as its own
                // event. EN_valid is not among them, since it is always true.
                OnPropertyChanged("AR_valid", "BG_valid", "CA_valid", "ZH_CHS_valid", "CS_valid", "DA_valid", 
                    "DE_valid", "EL_valid", "ES_valid", "FI_valid", "FR_valid", "HE_valid", "HU_valid", 
                    "IS_valid", "IT_valid", "JA_valid", "KO_valid", "NL_valid", "NO_valid", "PL_valid", 
                    "PT_valid", "RO_valid", "RU_valid", "HR_valid", "SK_valid", "SQ_valid", "SV_valid", 
                    "TH_valid", "TR_valid", "UR_valid", "ID_valid", "UK_valid", "BE_valid", "SL_valid", 
                    "ET_valid", "LV_valid", "LT_valid", "FA_valid", "VI_valid", "HY_valid", "AZ_valid", 
                    "EU_valid", "MK_valid", "AF_valid", "KA_valid", "FO_valid", "HI_valid", "MS_valid", 
                    "KK_valid", "KY_valid", "SW_valid", "UZ_valid", "TT_valid", "PA_valid", "GU_valid", 
                    "TA_valid", "TE_valid", "KN_valid", "MR_valid", "SA_valid", "MN_valid", "GL_valid", 
                    "KOK_valid", "SYR_valid", "DV_valid", "ZH_CHT_valid", "SR_valid");
            }
            return true;
        }

        /// <summary>
        /// Raised by OnPropertyChanged for column, fixed-field and *_valid names.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns early when nobody is subscribed. Each name becomes a separate event: first prop,
        /// then the names in affectedProps in order.
        /// </summary>
        protected void OnPropertyChanged(string prop, params string[] affectedProps)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged(this, new PropertyChangedEventArgs(prop));
            foreach (string propName in affectedProps)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Convenience method for converting the neutral culture name to upper case and replacing "-" with "_".
        /// To get the translation for the neutral culture name use the indexer.
        /// </summary>
        /// <param name="name">Neutral culture name (c.f. <see cref="CultureInfo.Name"/>)</param>
        /// <returns>The property name for the neutral culture name.</returns>
        public static string GetPropertyNameForCultureName(string name)
        {
            // Example: "zh-CHS" becomes "ZH_CHS", and "de" becomes "DE".
            return name.ToUpperInvariant().Replace("-", "_");
        }

        /// <summary>
        /// Is the reverse method of <see cref="GetPropertyNameForCultureName"/>.
        /// </summary>
        /// <param name="name">The name of the property to transform to a neutral culture name.</param>
        /// <returns>Lower case "-"-seperated representation of a neutral culture name.</returns>
        public static string GetCultureNameForPropertyName(string name)
        {
            // Example: "ZH_CHS" becomes "zh-chs"; mixed case such as "CHS" in "zh-CHS" is not
            // restored.
            return name.Replace("_", "-").ToLowerInvariant();
        }

        #region Language Properties

        #region Language Properties Definitions

        #region af

        /// <summary>
        /// Each language property below reads and writes one column by its lower-case culture name.
        /// Reads go through GetValue and give an empty string when the column is absent. Writes go
        /// through SetValue, so setting a language also stamps its "_ref" column and raises change
        /// events.
        /// </summary>
        [XmlIgnore]
        public string AF
        {
            get
            {
                return GetValue("af");
            }
            set
            {
                SetValue("af", value);
            }
        }

        #endregion af

        #region ar

        [XmlIgnore]
        public string AR
        {
            get
            {
                return GetValue("ar");
            }
            set
            {
                SetValue("ar", value);
            }
        }

        #endregion ar

        #region az

        [XmlIgnore]
        public string AZ
        {
            get
            {
                return GetValue("az");
            }
            set
            {
                SetValue("az", value);
            }
        }

        #endregion az

        #region be

        [XmlIgnore]
        public string BE
        {
            get
            {
                return GetValue("be");
            }
            set
            {
                SetValue("be", value);
            }
        }

        #endregion be

        #region bg

        [XmlIgnore]
        public string BG
        {
            get
            {
                return GetValue("bg");
            }
            set
            {
                SetValue("bg", value);
            }
        }

        #endregion bg

        #region ca

        [XmlIgnore]
        public string CA
        {
            get
            {
                return GetValue("ca");
            }
            set
            {
                SetValue("ca", value);
            }
        }

        #endregion ca

        #region cs

        [XmlIgnore]
        public string CS
        {
            get
            {
                return GetValue("cs");
            }
            set
            {
                SetValue("cs", value);
            }
        }

        #endregion cs

        #region da

        [XmlIgnore]
        public string DA
        {
            get
            {
                return GetValue("da");
            }
            set
            {
                SetValue("da", value);
            }
        }

        #endregion da

        #region de

        [XmlIgnore]
        public string DE
        {
            get
            {
                return GetValue("de");
            }
            set
            {
                SetValue("de", value);
            }
        }

        #endregion de

        #region dv

        [XmlIgnore]
        public string DV
        {
            get
            {
                return GetValue("dv");
            }
            set
            {
                SetValue("dv", value);
            }
        }

        #endregion dv

        #region el

        [XmlIgnore]
        public string EL
        {
            get
            {
                return GetValue("el");
            }
            set
            {
                SetValue("el", value);
            }
        }

        #endregion el

        #region en

        /// <summary>
        /// The English column, the same entry as Default. Writing it raises the *_valid
        /// notifications for every listed language. English has no "en_ref"; its reference lives in
        /// the "ref" column.
        /// </summary>
        [XmlIgnore]
        public string EN
        {
            get
            {
                return GetValue("en");
            }
            set
            {
                SetValue("en", value);
            }
        }

        #endregion en

        #region es

        [XmlIgnore]
        public string ES
        {
            get
            {
                return GetValue("es");
            }
            set
            {
                SetValue("es", value);
            }
        }

        #endregion es

        #region et

        [XmlIgnore]
        public string ET
        {
            get
            {
                return GetValue("et");
            }
            set
            {
                SetValue("et", value);
            }
        }

        #endregion et

        #region eu

        [XmlIgnore]
        public string EU
        {
            get
            {
                return GetValue("eu");
            }
            set
            {
                SetValue("eu", value);
            }
        }

        #endregion eu

        #region fa

        [XmlIgnore]
        public string FA
        {
            get
            {
                return GetValue("fa");
            }
            set
            {
                SetValue("fa", value);
            }
        }

        #endregion fa

        #region fi

        [XmlIgnore]
        public string FI
        {
            get
            {
                return GetValue("fi");
            }
            set
            {
                SetValue("fi", value);
            }
        }

        #endregion fi

        #region fo

        [XmlIgnore]
        public string FO
        {
            get
            {
                return GetValue("fo");
            }
            set
            {
                SetValue("fo", value);
            }
        }

        #endregion fo

        #region fr

        [XmlIgnore]
        public string FR
        {
            get
            {
                return GetValue("fr");
            }
            set
            {
                SetValue("fr", value);
            }
        }

        #endregion fr

        #region gl

        [XmlIgnore]
        public string GL
        {
            get
            {
                return GetValue("gl");
            }
            set
            {
                SetValue("gl", value);
            }
        }

        #endregion gl

        #region gu

        [XmlIgnore]
        public string GU
        {
            get
            {
                return GetValue("gu");
            }
            set
            {
                SetValue("gu", value);
            }
        }

        #endregion gu

        #region he

        [XmlIgnore]
        public string HE
        {
            get
            {
                return GetValue("he");
            }
            set
            {
                SetValue("he", value);
            }
        }

        #endregion he

        #region hi

        [XmlIgnore]
        public string HI
        {
            get
            {
                return GetValue("hi");
            }
            set
            {
                SetValue("hi", value);
            }
        }

        #endregion hi

        #region hr

        [XmlIgnore]
        public string HR
        {
            get
            {
                return GetValue("hr");
            }
            set
            {
                SetValue("hr", value);
            }
        }

        #endregion hr

        #region hu

        [XmlIgnore]
        public string HU
        {
            get
            {
                return GetValue("hu");
            }
            set
            {
                SetValue("hu", value);
            }
        }

        #endregion hu

        #region hy

        [XmlIgnore]
        public string HY
        {
            get
            {
                return GetValue("hy");
            }
            set
            {
                SetValue("hy", value);
            }
        }

        #endregion hy

        #region id

        [XmlIgnore]
        public string ID
        {
            get
            {
                return GetValue("id");
            }
            set
            {
                SetValue("id", value);
            }
        }

        #endregion id

        #region is

        [XmlIgnore]
        public string IS
        {
            get
            {
                return GetValue("is");
            }
            set
            {
                SetValue("is", value);
            }
        }

        #endregion is

        #region it

        [XmlIgnore]
        public string IT
        {
            get
            {
                return GetValue("it");
            }
            set
            {
                SetValue("it", value);
            }
        }

        #endregion it

        #region ja

        [XmlIgnore]
        public string JA
        {
            get
            {
                return GetValue("ja");
            }
            set
            {
                SetValue("ja", value);
            }
        }

        #endregion ja

        #region ka

        [XmlIgnore]
        public string KA
        {
            get
            {
                return GetValue("ka");
            }
            set
            {
                SetValue("ka", value);
            }
        }

        #endregion ka

        #region kk

        [XmlIgnore]
        public string KK
        {
            get
            {
                return GetValue("kk");
            }
            set
            {
                SetValue("kk", value);
            }
        }

        #endregion kk

        #region kn

        [XmlIgnore]
        public string KN
        {
            get
            {
                return GetValue("kn");
            }
            set
            {
                SetValue("kn", value);
            }
        }

        #endregion kn

        #region ko

        [XmlIgnore]
        public string KO
        {
            get
            {
                return GetValue("ko");
            }
            set
            {
                SetValue("ko", value);
            }
        }

        #endregion ko

        #region kok

        /// <summary>
        /// A three-letter code. InternalPropName leaves "kok" and "kok_ref" unchanged, since
        /// neither has 'H' as its fourth character.
        /// </summary>
        [XmlIgnore]
        public string KOK
        {
            get
            {
                return GetValue("kok");
            }
            set
            {
                SetValue("kok", value);
            }
        }

        #endregion kok

        #region ky

        [XmlIgnore]
        public string KY
        {
            get
            {
                return GetValue("ky");
            }
            set
            {
                SetValue("ky", value);
            }
        }

        #endregion ky

        #region lt

        [XmlIgnore]
        public string LT
        {
            get
            {
                return GetValue("lt");
            }
            set
            {
                SetValue("lt", value);
            }
        }

        #endregion lt

        #region lv

        [XmlIgnore]
        public string LV
        {
            get
            {
                return GetValue("lv");
            }
            set
            {
                SetValue("lv", value);
            }
        }

        #endregion lv

        #region mk

        [XmlIgnore]
        public string MK
        {
            get
            {
                return GetValue("mk");
            }
            set
            {
                SetValue("mk", value);
            }
        }

        #endregion mk

        #region mn

        [XmlIgnore]
        public string MN
        {
            get
            {
                return GetValue("mn");
            }
            set
            {
                SetValue("mn", value);
            }
        }

        #endregion mn

        #region mr

        [XmlIgnore]
        public string MR
        {
            get
            {
                return GetValue("mr");
            }
            set
            {
                SetValue("mr", value);
            }
        }

        #endregion mr

        #region ms

        [XmlIgnore]
        public string MS
        {
            get
            {
                return GetValue("ms");
            }
            set
            {
                SetValue("ms", value);
            }
        }

        #endregion ms

        #region nl

        [XmlIgnore]
        public string NL
        {
            get
            {
                return GetValue("nl");
            }
            set
            {
                SetValue("nl", value);
            }
        }

        #endregion nl

        #region no

        [XmlIgnore]
        public string NO
        {
            get
            {
                return GetValue("no");
            }
            set
            {
                SetValue("no", value);
            }
        }

        #endregion no

        #region pa

        [XmlIgnore]
        public string PA
        {
            get
            {
                return GetValue("pa");
            }
            set
            {
                SetValue("pa", value);
            }
        }

        #endregion pa

        #region pl

        [XmlIgnore]
        public string PL
        {
            get
            {
                return GetValue("pl");
            }
            set
            {
                SetValue("pl", value);
            }
        }

        #endregion pl

        #region pt

        [XmlIgnore]
        public string PT
        {
            get
            {
                return GetValue("pt");
            }
            set
            {
                SetValue("pt", value);
            }
        }

        #endregion pt

        #region ro

        [XmlIgnore]
        public string RO
        {
            get
            {
                return GetValue("ro");
            }
            set
            {
                SetValue("ro", value);
            }
        }

        #endregion ro

        #region ru

        [XmlIgnore]
        public string RU
        {
            get
            {
                return GetValue("ru");
            }
            set
            {
                SetValue("ru", value);
            }
        }

        #endregion ru

        #region sa

        [XmlIgnore]
        public string SA
        {
            get
            {
                return GetValue("sa");
            }
            set
            {
                SetValue("sa", value);
            }
        }

        #endregion sa

        #region sk

        [XmlIgnore]
        public string SK
        {
            get
            {
                return GetValue("sk");
            }
            set
            {
                SetValue("sk", value);
            }
        }

        #endregion sk

        #region sl

        [XmlIgnore]
        public string SL
        {
            get
            {
                return GetValue("sl");
            }
            set
            {
                SetValue("sl", value);
            }
        }

        #endregion sl

        #region sq

        [XmlIgnore]
        public string SQ
        {
            get
            {
                return GetValue("sq");
            }
            set
            {
                SetValue("sq", value);
            }
        }

        #endregion sq

        #region sr

        [XmlIgnore]
        public string SR
        {
            get
            {
                return GetValue("sr");
            }
            set
            {
                SetValue("sr", value);
            }
        }

        #endregion sr

        #region sv

        [XmlIgnore]
        public string SV
        {
            get
            {
                return GetValue("sv");
            }
            set
            {
                SetValue("sv", value);
            }
        }

        #endregion sv

        #region sw

        [XmlIgnore]
        public string SW
        {
            get
            {
                return GetValue("sw");
            }
            set
            {
                SetValue("sw", value);
            }
        }

        #endregion sw

        #region syr

        [XmlIgnore]
        public string SYR
        {
            get
            {
                return GetValue("syr");
            }
            set
            {
                SetValue("syr", value);
            }
        }

        #endregion syr

        #region ta

        [XmlIgnore]
        public string TA
        {
            get
            {
                return GetValue("ta");
            }
            set
            {
                SetValue("ta", value);
            }
        }

        #endregion ta

        #region te

        [XmlIgnore]
        public string TE
        {
            get
            {
                return GetValue("te");
            }
            set
            {
                SetValue("te", value);
            }
        }

        #endregion te

        #region th

        [XmlIgnore]
        public string TH
        {
            get
            {
                return GetValue("th");
            }
            set
            {
                SetValue("th", value);
            }
        }

        #endregion th

        #region tr

        [XmlIgnore]
        public string TR
        {
            get
            {
                return GetValue("tr");
            }
            set
            {
                SetValue("tr", value);
            }
        }

        #endregion tr

        #region tt

        [XmlIgnore]
        public string TT
        {
            get
            {
                return GetValue("tt");
            }
            set
            {
                SetValue("tt", value);
            }
        }

        #endregion tt

        #region uk

        [XmlIgnore]
        public string UK
        {
            get
            {
                return GetValue("uk");
            }
            set
            {
                SetValue("uk", value);
            }
        }

        #endregion uk

        #region ur

        [XmlIgnore]
        public string UR
        {
            get
            {
                return GetValue("ur");
            }
            set
            {
                SetValue("ur", value);
            }
        }

        #endregion ur

        #region uz

        [XmlIgnore]
        public string UZ
        {
            get
            {
                return GetValue("uz");
            }
            set
            {
                SetValue("uz", value);
            }
        }

        #endregion uz

        #region vi

        [XmlIgnore]
        public string VI
        {
            get
            {
                return GetValue("vi");
            }
            set
            {
                SetValue("vi", value);
            }
        }

        #endregion vi

        #region zh-CHS

        /// <summary>
        /// Reading an absent "zh-CHS" column yields text converted from "zh-CHT" through GetValue.
        /// Writing stores under "zh-CHS" and stamps "zh-CHS_ref" outside IsInit.
        /// </summary>
        [XmlIgnore]
        public string ZH_CHS
        {
            get
            {
                return GetValue("zh-CHS");
            }
            set
            {
                SetValue("zh-CHS", value);
            }
        }

        #endregion zh-CHS

        #region zh-CHT

        /// <summary>
        /// Mirror of ZH_CHS: an absent column is derived from "zh-CHS" on read.
        /// </summary>
        [XmlIgnore]
        public string ZH_CHT
        {
            get
            {
                return GetValue("zh-CHT");
            }
            set
            {
                SetValue("zh-CHT", value);
            }
        }

        #endregion zh-CHT


        #endregion Language Properties Definitions

        /// <summary>
        /// Set once in the static constructor. DefaultCulture is "en"; the other two give the
        /// locales for the Chinese conversions.
        /// </summary>
        private static readonly CultureInfo DefaultCulture;
        private static readonly CultureInfo SimplifiedChineseCulture;
        private static readonly CultureInfo TraditionalChineseCulture;

        /// <summary>
        /// Fills an empty Chinese column from the other one and copies the source's reference
        /// stamp, so the converted text is exactly as current as its source. The setter first
        /// stamps the new column with English through SetValue, and the _ref assignment that
        /// follows replaces that stamp. Because the getters already derive an absent column on
        /// read, a branch acts only when the target column is stored as empty or the derivation
        /// fails.
        /// </summary>
        private void UpdateChineseValues()
        {
            string traditionalChinese, simplifiedChinese;
            traditionalChinese = ZH_CHT;
            simplifiedChinese = ZH_CHS;
            if (IsValidTranslation(traditionalChinese) && !IsValidTranslation(simplifiedChinese)) // Simplified chinese empty, traditional filled => try to convert
            {
                if (TryConvertToSimplifiedChinese(traditionalChinese, out simplifiedChinese))
                {
                    ZH_CHS = simplifiedChinese;
                    ZH_CHS_ref = ZH_CHT_ref;
                }
            }
            else if (!IsValidTranslation(traditionalChinese) && IsValidTranslation(simplifiedChinese))
            {
                if (TryConvertToTraditionalChinese(simplifiedChinese, out traditionalChinese))
                {
                    ZH_CHT = traditionalChinese;
                    ZH_CHT_ref = ZH_CHS_ref;
                }
            }
        }

        #region Language Reference Properties

        #region af_ref

        /// <summary>
        /// Reference columns hold the English text a translation was made from. Writing one through
        /// SetValue raises "&lt;LANG&gt;_valid" and stamps nothing further, because names ending in
        /// "_ref" take a separate branch.
        /// </summary>
        [XmlIgnore]
        public string AF_ref
        {
            get
            {
                return GetValue("af_ref");
            }
            set
            {
                SetValue("af_ref", value);
            }
        }

        #endregion af_ref

        #region ar_ref

        [XmlIgnore]
        public string AR_ref
        {
            get
            {
                return GetValue("ar_ref");
            }
            set
            {
                SetValue("ar_ref", value);
            }
        }

        #endregion ar_ref

        #region az_ref

        [XmlIgnore]
        public string AZ_ref
        {
            get
            {
                return GetValue("az_ref");
            }
            set
            {
                SetValue("az_ref", value);
            }
        }

        #endregion az_ref

        #region be_ref

        [XmlIgnore]
        public string BE_ref
        {
            get
            {
                return GetValue("be_ref");
            }
            set
            {
                SetValue("be_ref", value);
            }
        }

        #endregion be_ref

        #region bg_ref

        [XmlIgnore]
        public string BG_ref
        {
            get
            {
                return GetValue("bg_ref");
            }
            set
            {
                SetValue("bg_ref", value);
            }
        }

        #endregion bg_ref

        #region ca_ref

        [XmlIgnore]
        public string CA_ref
        {
            get
            {
                return GetValue("ca_ref");
            }
            set
            {
                SetValue("ca_ref", value);
            }
        }

        #endregion ca_ref

        #region cs_ref

        [XmlIgnore]
        public string CS_ref
        {
            get
            {
                return GetValue("cs_ref");
            }
            set
            {
                SetValue("cs_ref", value);
            }
        }

        #endregion cs_ref

        #region da_ref

        [XmlIgnore]
        public string DA_ref
        {
            get
            {
                return GetValue("da_ref");
            }
            set
            {
                SetValue("da_ref", value);
            }
        }

        #endregion da_ref

        #region de_ref

        [XmlIgnore]
        public string DE_ref
        {
            get
            {
                return GetValue("de_ref");
            }
            set
            {
                SetValue("de_ref", value);
            }
        }

        #endregion de_ref

        #region dv_ref

        [XmlIgnore]
        public string DV_ref
        {
            get
            {
                return GetValue("dv_ref");
            }
            set
            {
                SetValue("dv_ref", value);
            }
        }

        #endregion dv_ref

        #region el_ref

        [XmlIgnore]
        public string EL_ref
        {
            get
            {
                return GetValue("el_ref");
            }
            set
            {
                SetValue("el_ref", value);
            }
        }

        #endregion el_ref

        #region es_ref

        [XmlIgnore]
        public string ES_ref
        {
            get
            {
                return GetValue("es_ref");
            }
            set
            {
                SetValue("es_ref", value);
            }
        }

        #endregion es_ref

        #region et_ref

        [XmlIgnore]
        public string ET_ref
        {
            get
            {
                return GetValue("et_ref");
            }
            set
            {
                SetValue("et_ref", value);
            }
        }

        #endregion et_ref

        #region eu_ref

        [XmlIgnore]
        public string EU_ref
        {
            get
            {
                return GetValue("eu_ref");
            }
            set
            {
                SetValue("eu_ref", value);
            }
        }

        #endregion eu_ref

        #region fa_ref

        [XmlIgnore]
        public string FA_ref
        {
            get
            {
                return GetValue("fa_ref");
            }
            set
            {
                SetValue("fa_ref", value);
            }
        }

        #endregion fa_ref

        #region fi_ref

        [XmlIgnore]
        public string FI_ref
        {
            get
            {
                return GetValue("fi_ref");
            }
            set
            {
                SetValue("fi_ref", value);
            }
        }

        #endregion fi_ref

        #region fo_ref

        [XmlIgnore]
        public string FO_ref
        {
            get
            {
                return GetValue("fo_ref");
            }
            set
            {
                SetValue("fo_ref", value);
            }
        }

        #endregion fo_ref

        #region fr_ref

        [XmlIgnore]
        public string FR_ref
        {
            get
            {
                return GetValue("fr_ref");
            }
            set
            {
                SetValue("fr_ref", value);
            }
        }

        #endregion fr_ref

        #region gl_ref

        [XmlIgnore]
        public string GL_ref
        {
            get
            {
                return GetValue("gl_ref");
            }
            set
            {
                SetValue("gl_ref", value);
            }
        }

        #endregion gl_ref

        #region gu_ref

        [XmlIgnore]
        public string GU_ref
        {
            get
            {
                return GetValue("gu_ref");
            }
            set
            {
                SetValue("gu_ref", value);
            }
        }

        #endregion gu_ref

        #region he_ref

        [XmlIgnore]
        public string HE_ref
        {
            get
            {
                return GetValue("he_ref");
            }
            set
            {
                SetValue("he_ref", value);
            }
        }

        #endregion he_ref

        #region hi_ref

        [XmlIgnore]
        public string HI_ref
        {
            get
            {
                return GetValue("hi_ref");
            }
            set
            {
                SetValue("hi_ref", value);
            }
        }

        #endregion hi_ref

        #region hr_ref

        [XmlIgnore]
        public string HR_ref
        {
            get
            {
                return GetValue("hr_ref");
            }
            set
            {
                SetValue("hr_ref", value);
            }
        }

        #endregion hr_ref

        #region hu_ref

        [XmlIgnore]
        public string HU_ref
        {
            get
            {
                return GetValue("hu_ref");
            }
            set
            {
                SetValue("hu_ref", value);
            }
        }

        #endregion hu_ref

        #region hy_ref

        [XmlIgnore]
        public string HY_ref
        {
            get
            {
                return GetValue("hy_ref");
            }
            set
            {
                SetValue("hy_ref", value);
            }
        }

        #endregion hy_ref

        #region id_ref

        [XmlIgnore]
        public string ID_ref
        {
            get
            {
                return GetValue("id_ref");
            }
            set
            {
                SetValue("id_ref", value);
            }
        }

        #endregion id_ref

        #region is_ref

        [XmlIgnore]
        public string IS_ref
        {
            get
            {
                return GetValue("is_ref");
            }
            set
            {
                SetValue("is_ref", value);
            }
        }

        #endregion is_ref

        #region it_ref

        [XmlIgnore]
        public string IT_ref
        {
            get
            {
                return GetValue("it_ref");
            }
            set
            {
                SetValue("it_ref", value);
            }
        }

        #endregion it_ref

        #region ja_ref

        [XmlIgnore]
        public string JA_ref
        {
            get
            {
                return GetValue("ja_ref");
            }
            set
            {
                SetValue("ja_ref", value);
            }
        }

        #endregion ja_ref

        #region ka_ref

        [XmlIgnore]
        public string KA_ref
        {
            get
            {
                return GetValue("ka_ref");
            }
            set
            {
                SetValue("ka_ref", value);
            }
        }

        #endregion ka_ref

        #region kk_ref

        [XmlIgnore]
        public string KK_ref
        {
            get
            {
                return GetValue("kk_ref");
            }
            set
            {
                SetValue("kk_ref", value);
            }
        }

        #endregion kk_ref

        #region kn_ref

        [XmlIgnore]
        public string KN_ref
        {
            get
            {
                return GetValue("kn_ref");
            }
            set
            {
                SetValue("kn_ref", value);
            }
        }

        #endregion kn_ref

        #region ko_ref

        [XmlIgnore]
        public string KO_ref
        {
            get
            {
                return GetValue("ko_ref");
            }
            set
            {
                SetValue("ko_ref", value);
            }
        }

        #endregion ko_ref

        #region kok_ref

        [XmlIgnore]
        public string KOK_ref
        {
            get
            {
                return GetValue("kok_ref");
            }
            set
            {
                SetValue("kok_ref", value);
            }
        }

        #endregion kok_ref

        #region ky_ref

        [XmlIgnore]
        public string KY_ref
        {
            get
            {
                return GetValue("ky_ref");
            }
            set
            {
                SetValue("ky_ref", value);
            }
        }

        #endregion ky_ref

        #region lt_ref

        [XmlIgnore]
        public string LT_ref
        {
            get
            {
                return GetValue("lt_ref");
            }
            set
            {
                SetValue("lt_ref", value);
            }
        }

        #endregion lt_ref

        #region lv_ref

        [XmlIgnore]
        public string LV_ref
        {
            get
            {
                return GetValue("lv_ref");
            }
            set
            {
                SetValue("lv_ref", value);
            }
        }

        #endregion lv_ref

        #region mk_ref

        [XmlIgnore]
        public string MK_ref
        {
            get
            {
                return GetValue("mk_ref");
            }
            set
            {
                SetValue("mk_ref", value);
            }
        }

        #endregion mk_ref

        #region mn_ref

        [XmlIgnore]
        public string MN_ref
        {
            get
            {
                return GetValue("mn_ref");
            }
            set
            {
                SetValue("mn_ref", value);
            }
        }

        #endregion mn_ref

        #region mr_ref

        [XmlIgnore]
        public string MR_ref
        {
            get
            {
                return GetValue("mr_ref");
            }
            set
            {
                SetValue("mr_ref", value);
            }
        }

        #endregion mr_ref

        #region ms_ref

        [XmlIgnore]
        public string MS_ref
        {
            get
            {
                return GetValue("ms_ref");
            }
            set
            {
                SetValue("ms_ref", value);
            }
        }

        #endregion ms_ref

        #region nl_ref

        [XmlIgnore]
        public string NL_ref
        {
            get
            {
                return GetValue("nl_ref");
            }
            set
            {
                SetValue("nl_ref", value);
            }
        }

        #endregion nl_ref

        #region no_ref

        [XmlIgnore]
        public string NO_ref
        {
            get
            {
                return GetValue("no_ref");
            }
            set
            {
                SetValue("no_ref", value);
            }
        }

        #endregion no_ref

        #region pa_ref

        [XmlIgnore]
        public string PA_ref
        {
            get
            {
                return GetValue("pa_ref");
            }
            set
            {
                SetValue("pa_ref", value);
            }
        }

        #endregion pa_ref

        #region pl_ref

        [XmlIgnore]
        public string PL_ref
        {
            get
            {
                return GetValue("pl_ref");
            }
            set
            {
                SetValue("pl_ref", value);
            }
        }

        #endregion pl_ref

        #region pt_ref

        [XmlIgnore]
        public string PT_ref
        {
            get
            {
                return GetValue("pt_ref");
            }
            set
            {
                SetValue("pt_ref", value);
            }
        }

        #endregion pt_ref

        #region ro_ref

        [XmlIgnore]
        public string RO_ref
        {
            get
            {
                return GetValue("ro_ref");
            }
            set
            {
                SetValue("ro_ref", value);
            }
        }

        #endregion ro_ref

        #region ru_ref

        [XmlIgnore]
        public string RU_ref
        {
            get
            {
                return GetValue("ru_ref");
            }
            set
            {
                SetValue("ru_ref", value);
            }
        }

        #endregion ru_ref

        #region sa_ref

        [XmlIgnore]
        public string SA_ref
        {
            get
            {
                return GetValue("sa_ref");
            }
            set
            {
                SetValue("sa_ref", value);
            }
        }

        #endregion sa_ref

        #region sk_ref

        [XmlIgnore]
        public string SK_ref
        {
            get
            {
                return GetValue("sk_ref");
            }
            set
            {
                SetValue("sk_ref", value);
            }
        }

        #endregion sk_ref

        #region sl_ref

        [XmlIgnore]
        public string SL_ref
        {
            get
            {
                return GetValue("sl_ref");
            }
            set
            {
                SetValue("sl_ref", value);
            }
        }

        #endregion sl_ref

        #region sq_ref

        [XmlIgnore]
        public string SQ_ref
        {
            get
            {
                return GetValue("sq_ref");
            }
            set
            {
                SetValue("sq_ref", value);
            }
        }

        #endregion sq_ref

        #region sr_ref

        [XmlIgnore]
        public string SR_ref
        {
            get
            {
                return GetValue("sr_ref");
            }
            set
            {
                SetValue("sr_ref", value);
            }
        }

        #endregion sr_ref

        #region sv_ref

        [XmlIgnore]
        public string SV_ref
        {
            get
            {
                return GetValue("sv_ref");
            }
            set
            {
                SetValue("sv_ref", value);
            }
        }

        #endregion sv_ref

        #region sw_ref

        [XmlIgnore]
        public string SW_ref
        {
            get
            {
                return GetValue("sw_ref");
            }
            set
            {
                SetValue("sw_ref", value);
            }
        }

        #endregion sw_ref

        #region syr_ref

        [XmlIgnore]
        public string SYR_ref
        {
            get
            {
                return GetValue("syr_ref");
            }
            set
            {
                SetValue("syr_ref", value);
            }
        }

        #endregion syr_ref

        #region ta_ref

        [XmlIgnore]
        public string TA_ref
        {
            get
            {
                return GetValue("ta_ref");
            }
            set
            {
                SetValue("ta_ref", value);
            }
        }

        #endregion ta_ref

        #region te_ref

        [XmlIgnore]
        public string TE_ref
        {
            get
            {
                return GetValue("te_ref");
            }
            set
            {
                SetValue("te_ref", value);
            }
        }

        #endregion te_ref

        #region th_ref

        [XmlIgnore]
        public string TH_ref
        {
            get
            {
                return GetValue("th_ref");
            }
            set
            {
                SetValue("th_ref", value);
            }
        }

        #endregion th_ref

        #region tr_ref

        [XmlIgnore]
        public string TR_ref
        {
            get
            {
                return GetValue("tr_ref");
            }
            set
            {
                SetValue("tr_ref", value);
            }
        }

        #endregion tr_ref

        #region tt_ref

        [XmlIgnore]
        public string TT_ref
        {
            get
            {
                return GetValue("tt_ref");
            }
            set
            {
                SetValue("tt_ref", value);
            }
        }

        #endregion tt_ref

        #region uk_ref

        [XmlIgnore]
        public string UK_ref
        {
            get
            {
                return GetValue("uk_ref");
            }
            set
            {
                SetValue("uk_ref", value);
            }
        }

        #endregion uk_ref

        #region ur_ref

        [XmlIgnore]
        public string UR_ref
        {
            get
            {
                return GetValue("ur_ref");
            }
            set
            {
                SetValue("ur_ref", value);
            }
        }

        #endregion ur_ref

        #region uz_ref

        [XmlIgnore]
        public string UZ_ref
        {
            get
            {
                return GetValue("uz_ref");
            }
            set
            {
                SetValue("uz_ref", value);
            }
        }

        #endregion uz_ref

        #region vi_ref

        [XmlIgnore]
        public string VI_ref
        {
            get
            {
                return GetValue("vi_ref");
            }
            set
            {
                SetValue("vi_ref", value);
            }
        }

        #endregion vi_ref

        #region zh_CHS_ref

        /// <summary>
        /// Backed by the key "zh-CHS_ref", with the hyphen that also appears as the XML element
        /// name, while the property name uses underscores.
        /// </summary>
        [XmlIgnore]
        public string ZH_CHS_ref
        {
            get
            {
                return GetValue("zh-CHS_ref");
            }
            set
            {
                SetValue("zh-CHS_ref", value);
            }
        }

        #endregion zh_CHS_ref

        #region zh_CHT_ref

        [XmlIgnore]
        public string ZH_CHT_ref
        {
            get
            {
                return GetValue("zh-CHT_ref");
            }
            set
            {
                SetValue("zh-CHT_ref", value);
            }
        }

        #endregion zh_CHT_ref


        #endregion Language Reference Properties

        #region Language Validation Properties

        #region af_valid

        /// <summary>
        /// True when the stored "af_ref" stamp equals the current English text, compared ordinally
        /// and case-sensitively. An absent stamp reads as empty, so it matches only while English
        /// is empty too. Example: af_ref "Hello" and EN "Hello" give true; after EN becomes "Hi",
        /// the result is false.
        /// </summary>
        public bool AF_valid
        {
            get
            {
                return string.Equals(GetValue("af_ref"), Default);
            }
        }

        #endregion af_valid

        #region ar_valid

        public bool AR_valid
        {
            get
            {
                return string.Equals(GetValue("ar_ref"), Default);
            }
        }

        #endregion ar_valid

        #region az_valid

        public bool AZ_valid
        {
            get
            {
                return string.Equals(GetValue("az_ref"), Default);
            }
        }

        #endregion az_valid

        #region be_valid

        public bool BE_valid
        {
            get
            {
                return string.Equals(GetValue("be_ref"), Default);
            }
        }

        #endregion be_valid

        #region bg_valid

        public bool BG_valid
        {
            get
            {
                return string.Equals(GetValue("bg_ref"), Default);
            }
        }

        #endregion bg_valid

        #region ca_valid

        public bool CA_valid
        {
            get
            {
                return string.Equals(GetValue("ca_ref"), Default);
            }
        }

        #endregion ca_valid

        #region cs_valid

        public bool CS_valid
        {
            get
            {
                return string.Equals(GetValue("cs_ref"), Default);
            }
        }

        #endregion cs_valid

        #region da_valid

        public bool DA_valid
        {
            get
            {
                return string.Equals(GetValue("da_ref"), Default);
            }
        }

        #endregion da_valid

        #region de_valid

        public bool DE_valid
        {
            get
            {
                return string.Equals(GetValue("de_ref"), Default);
            }
        }

        #endregion de_valid

        #region dv_valid

        public bool DV_valid
        {
            get
            {
                return string.Equals(GetValue("dv_ref"), Default);
            }
        }

        #endregion dv_valid

        #region el_valid

        public bool EL_valid
        {
            get
            {
                return string.Equals(GetValue("el_ref"), Default);
            }
        }

        #endregion el_valid

        #region en_valid

        /// <summary>
        /// English is the base text that every stamp is compared with, so it is always current.
        /// </summary>
        public bool EN_valid
        {
            get
            {
                return true;
            }
        }

        #endregion en_valid

        #region es_valid

        public bool ES_valid
        {
            get
            {
                return string.Equals(GetValue("es_ref"), Default);
            }
        }

        #endregion es_valid

        #region et_valid

        public bool ET_valid
        {
            get
            {
                return string.Equals(GetValue("et_ref"), Default);
            }
        }

        #endregion et_valid

        #region eu_valid

        public bool EU_valid
        {
            get
            {
                return string.Equals(GetValue("eu_ref"), Default);
            }
        }

        #endregion eu_valid

        #region fa_valid

        public bool FA_valid
        {
            get
            {
                return string.Equals(GetValue("fa_ref"), Default);
            }
        }

        #endregion fa_valid

        #region fi_valid

        public bool FI_valid
        {
            get
            {
                return string.Equals(GetValue("fi_ref"), Default);
            }
        }

        #endregion fi_valid

        #region fo_valid

        public bool FO_valid
        {
            get
            {
                return string.Equals(GetValue("fo_ref"), Default);
            }
        }

        #endregion fo_valid

        #region fr_valid

        public bool FR_valid
        {
            get
            {
                return string.Equals(GetValue("fr_ref"), Default);
            }
        }

        #endregion fr_valid

        #region gl_valid

        public bool GL_valid
        {
            get
            {
                return string.Equals(GetValue("gl_ref"), Default);
            }
        }

        #endregion gl_valid

        #region gu_valid

        public bool GU_valid
        {
            get
            {
                return string.Equals(GetValue("gu_ref"), Default);
            }
        }

        #endregion gu_valid

        #region he_valid

        public bool HE_valid
        {
            get
            {
                return string.Equals(GetValue("he_ref"), Default);
            }
        }

        #endregion he_valid

        #region hi_valid

        public bool HI_valid
        {
            get
            {
                return string.Equals(GetValue("hi_ref"), Default);
            }
        }

        #endregion hi_valid

        #region hr_valid

        public bool HR_valid
        {
            get
            {
                return string.Equals(GetValue("hr_ref"), Default);
            }
        }

        #endregion hr_valid

        #region hu_valid

        public bool HU_valid
        {
            get
            {
                return string.Equals(GetValue("hu_ref"), Default);
            }
        }

        #endregion hu_valid

        #region hy_valid

        public bool HY_valid
        {
            get
            {
                return string.Equals(GetValue("hy_ref"), Default);
            }
        }

        #endregion hy_valid

        #region id_valid

        public bool ID_valid
        {
            get
            {
                return string.Equals(GetValue("id_ref"), Default);
            }
        }

        #endregion id_valid

        #region is_valid

        public bool IS_valid
        {
            get
            {
                return string.Equals(GetValue("is_ref"), Default);
            }
        }

        #endregion is_valid

        #region IT_valid

        public bool IT_valid
        {
            get
            {
                return string.Equals(GetValue("it_ref"), Default);
            }
        }

        #endregion it_valid

        #region JA_valid

        public bool JA_valid
        {
            get
            {
                return string.Equals(GetValue("ja_ref"), Default);
            }
        }

        #endregion ja_valid

        #region ka_valid

        public bool KA_valid
        {
            get
            {
                return string.Equals(GetValue("ka_ref"), Default);
            }
        }

        #endregion ka_valid

        #region kk_valid

        public bool KK_valid
        {
            get
            {
                return string.Equals(GetValue("kk_ref"), Default);
            }
        }

        #endregion kk_valid

        #region kn_valid

        public bool KN_valid
        {
            get
            {
                return string.Equals(GetValue("kn_ref"), Default);
            }
        }

        #endregion kn_valid

        #region ko_valid

        public bool KO_valid
        {
            get
            {
                return string.Equals(GetValue("ko_ref"), Default);
            }
        }

        #endregion ko_valid

        #region kok_valid

        public bool KOK_valid
        {
            get
            {
                return string.Equals(GetValue("kok_ref"), Default);
            }
        }

        #endregion kok_valid

        #region ky_valid

        public bool KY_valid
        {
            get
            {
                return string.Equals(GetValue("ky_ref"), Default);
            }
        }

        #endregion ky_valid

        #region lt_valid

        public bool LT_valid
        {
            get
            {
                return string.Equals(GetValue("lt_ref"), Default);
            }
        }

        #endregion lt_valid

        #region lv_valid

        public bool LV_valid
        {
            get
            {
                return string.Equals(GetValue("lv_ref"), Default);
            }
        }

        #endregion lv_valid

        #region mk_valid

        public bool MK_valid
        {
            get
            {
                return string.Equals(GetValue("mk_ref"), Default);
            }
        }

        #endregion mk_valid

        #region mn_valid

        public bool MN_valid
        {
            get
            {
                return string.Equals(GetValue("mn_ref"), Default);
            }
        }

        #endregion mn_valid

        #region mr_valid

        public bool MR_valid
        {
            get
            {
                return string.Equals(GetValue("mr_ref"), Default);
            }
        }

        #endregion mr_valid

        #region ms_valid

        public bool MS_valid
        {
            get
            {
                return string.Equals(GetValue("ms_ref"), Default);
            }
        }

        #endregion ms_valid

        #region nl_valid

        public bool NL_valid
        {
            get
            {
                return string.Equals(GetValue("nl_ref"), Default);
            }
        }

        #endregion nl_valid

        #region no_valid

        public bool NO_valid
        {
            get
            {
                return string.Equals(GetValue("no_ref"), Default);
            }
        }

        #endregion no_valid

        #region pa_valid

        public bool PA_valid
        {
            get
            {
                return string.Equals(GetValue("pa_ref"), Default);
            }
        }

        #endregion pa_valid

        #region pl_valid

        public bool PL_valid
        {
            get
            {
                return string.Equals(GetValue("pl_ref"), Default);
            }
        }

        #endregion pl_valid

        #region pt_valid

        public bool PT_valid
        {
            get
            {
                return string.Equals(GetValue("pt_ref"), Default);
            }
        }

        #endregion pt_valid

        #region ro_valid

        public bool RO_valid
        {
            get
            {
                return string.Equals(GetValue("ro_ref"), Default);
            }
        }

        #endregion ro_valid

        #region ru_valid

        public bool RU_valid
        {
            get
            {
                return string.Equals(GetValue("ru_ref"), Default);
            }
        }

        #endregion ru_valid

        #region sa_valid

        public bool SA_valid
        {
            get
            {
                return string.Equals(GetValue("sa_ref"), Default);
            }
        }

        #endregion sa_valid

        #region sk_valid

        public bool SK_valid
        {
            get
            {
                return string.Equals(GetValue("sk_ref"), Default);
            }
        }

        #endregion sk_valid

        #region sl_valid

        public bool SL_valid
        {
            get
            {
                return string.Equals(GetValue("sl_ref"), Default);
            }
        }

        #endregion sl_valid

        #region sq_valid

        public bool SQ_valid
        {
            get
            {
                return string.Equals(GetValue("sq_ref"), Default);
            }
        }

        #endregion sq_valid

        #region sr_valid

        public bool SR_valid
        {
            get
            {
                return string.Equals(GetValue("sr_ref"), Default);
            }
        }

        #endregion sr_valid

        #region sv_valid

        public bool SV_valid
        {
            get
            {
                return string.Equals(GetValue("sv_ref"), Default);
            }
        }

        #endregion sv_valid

        #region sw_valid

        public bool SW_valid
        {
            get
            {
                return string.Equals(GetValue("sw_ref"), Default);
            }
        }

        #endregion sw_valid

        #region syr_valid

        public bool SYR_valid
        {
            get
            {
                return string.Equals(GetValue("syr_ref"), Default);
            }
        }

        #endregion syr_valid

        #region ta_valid

        public bool TA_valid
        {
            get
            {
                return string.Equals(GetValue("ta_ref"), Default);
            }
        }

        #endregion ta_valid

        #region te_valid

        public bool TE_valid
        {
            get
            {
                return string.Equals(GetValue("te_ref"), Default);
            }
        }

        #endregion te_valid

        #region th_valid

        public bool TH_valid
        {
            get
            {
                return string.Equals(GetValue("th_ref"), Default);
            }
        }

        #endregion th_valid

        #region tr_valid

        public bool TR_valid
        {
            get
            {
                return string.Equals(GetValue("tr_ref"), Default);
            }
        }

        #endregion tr_valid

        #region tt_valid

        public bool TT_valid
        {
            get
            {
                return string.Equals(GetValue("tt_ref"), Default);
            }
        }

        #endregion tt_valid

        #region uk_valid

        public bool UK_valid
        {
            get
            {
                return string.Equals(GetValue("uk_ref"), Default);
            }
        }

        #endregion uk_valid

        #region ur_valid

        public bool UR_valid
        {
            get
            {
                return string.Equals(GetValue("ur_ref"), Default);
            }
        }

        #endregion ur_valid

        #region uz_valid

        public bool UZ_valid
        {
            get
            {
                return string.Equals(GetValue("uz_ref"), Default);
            }
        }

        #endregion uz_valid

        #region vi_valid

        public bool VI_valid
        {
            get
            {
                return string.Equals(GetValue("vi_ref"), Default);
            }
        }

        #endregion vi_valid

        #region zh_CHS_valid

        /// <summary>
        /// GetValue derives only the "zh-CHS" and "zh-CHT" columns, not their "_ref" stamps, so a
        /// missing "zh-CHS_ref" reads as empty here.
        /// </summary>
        public bool ZH_CHS_valid
        {
            get
            {
                return string.Equals(GetValue("zh-CHS_ref"), Default);
            }
        }

        #endregion zh_CHS_valid

        #region zh_CHT_valid

        public bool ZH_CHT_valid
        {
            get
            {
                return string.Equals(GetValue("zh-CHT_ref"), Default);
            }
        }

        #endregion zh_CHT_valid

        #endregion Language Validation Properties

        #endregion Language Properties

        /// <summary>
        /// String-keyed form of the *_valid properties: "en" in any case is always valid, and any
        /// other language compares "&lt;lang&gt;_ref" ordinally with English. Example: "de" reads
        /// "de_ref", while "zh-Hant" gives "zh-Hant_ref", which InternalPropName maps to
        /// "zh-CHT_ref".
        /// </summary>
        public bool GetIsValid(string lang)
        {
            if ("en".Equals(lang, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                return string.Equals(GetValue(lang + "_ref"), Default);    
            }
        }

        /// <summary>
        /// IXmlSerializable expects null here when no schema is provided.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Loads the current element into an XmlDocument and takes the fixed fields from its
        /// attributes, then from its child elements, so a child element overrides an attribute with
        /// the same name. Every other child element becomes a column keyed by its element name. It
        /// is written straight into m_dict, without events or reference stamping. In all values
        /// "\n" becomes the platform newline; fixed fields are also trimmed, language text is not.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var doc = new XmlDocument();
            doc.Load(reader);
            if (doc.DocumentElement == null)
            {
                return;
            }
            // Stays empty when there is no Key attribute; Key is assigned after the attribute loop
            // either way.
            string key = string.Empty;
            foreach (var attrO in doc.DocumentElement.Attributes)
            {
                var attr = attrO as XmlAttribute;
                if (attr == null)
                {
                    continue;
                }
                switch (attr.Name)
                {
                    case "Key":
                        key = attr.InnerText;
                        break;
                    case "Position":
                        {
                            var value = attr.InnerText;
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Example (Windows): " a\nb " is trimmed and then newline-expanded
                                // to "a\r\nb".
                                value = value.Trim().Replace("\n", Environment.NewLine);
                            }
                            m_position = value;
                            break;
                        }
                    case "Description":
                    case "LocalizationHint":
                        {
                            var value = attr.InnerText;
                            if (!string.IsNullOrEmpty(value))
                            {
                                value = value.Trim().Replace("\n", Environment.NewLine);
                            }
                            m_localizationHint = value;
                            break;
                        }
                    // Enum.Parse here is case-sensitive. An unknown name raises ArgumentException,
                    // which is swallowed, leaving the previous priority (Standard for a new
                    // element).
                    case "Priority":
                        {
                            var value = attr.InnerText;
                            if (string.IsNullOrEmpty(value))
                            {
                                break;
                            }
                            try
                            {
                                m_priority = (LocalizationPriority)Enum.Parse(typeof(LocalizationPriority), value);
                            }
                            catch (ArgumentException)
                            {
                            }
                            break;
                        }
                    case "Code":
                        {
                            var value = attr.InnerText;
                            if (!string.IsNullOrEmpty(value))
                            {
                                value = value.Trim().Replace("\n", Environment.NewLine);
                            }
                            m_code = value;
                            break;
                        }
                }
            }
            Key = key;
            // Set for the span of the child-element loop and cleared after it.
            IsInit = true;
            foreach (var nodeO in doc.DocumentElement.ChildNodes)
            {
                var node = (XmlNode) nodeO;
                switch (node.Name)
                {
                    case "Position":
                        {
                            var value = node.InnerText;
                            if (!string.IsNullOrEmpty(value))
                            {
                                value = value.Trim().Replace("\n", Environment.NewLine);
                            }
                            m_position = value;
                            break;
                        }
                    case "Description":
                    case "LocalizationHint":
                        {
                            var value = node.InnerText;
                            if (!string.IsNullOrEmpty(value))
                            {
                                value = value.Trim().Replace("\n", Environment.NewLine);
                            }
                            m_localizationHint = value;
                            break;
                        }
                    case "Priority":
                        {
                            var value = node.InnerText;
                            if (string.IsNullOrEmpty(value))
                            {
                                break;
                            }
                            try
                            {
                                m_priority = (LocalizationPriority)Enum.Parse(typeof(LocalizationPriority), value);
                            }
                            catch (ArgumentException)
                            {
                            }
                            break;
                        }
                    case "Code":
                        {
                            var value = node.InnerText;
                            if (!string.IsNullOrEmpty(value))
                            {
                                value = value.Trim().Replace("\n", Environment.NewLine);
                            }
                            m_code = value;
                            break;
                        }
                    // Text, whitespace and CDATA nodes directly under the entry carry no column
                    // and are skipped.
                    case "#text": break;
                    case "#whitespace": break;
                    case "#significant-whitespace": break;
                    case "#document-fragment": break;
                    case "#cdata-section": break;
                    // Element names become dictionary keys unchanged, e.g. <de> gives "de" and
                    // <zh-CHS_ref> gives "zh-CHS_ref". An XML comment arrives here as "#comment"
                    // and is kept so WriteXml can write it back; a later comment overwrites an
                    // earlier one.
                    default:
                        {
                            var value = node.InnerText;
                            if (!string.IsNullOrEmpty(value))
                            {
                                value = value.Replace("\n", Environment.NewLine);
                            }
                            m_dict[node.Name] = value;
                            break;
                        }
                }
            }
            IsInit = false;
        }

        /// <summary>
        /// Writes into the element that XmlSerializer has already opened. Attributes come first,
        /// because XmlWriter does not accept attributes after child content; then one child element
        /// follows per non-empty column. Priority is always written and Key as given; the other
        /// fixed fields only when they are non-empty.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Key", Key);
            writer.WriteAttributeString("Priority", m_priority.ToString());
            
            if (!String.IsNullOrEmpty(m_code))
            {
                writer.WriteAttributeString("Code", m_code.Replace(Environment.NewLine, "\n")); // Save versions with constant NewLine chars.
            }
                     
            if (!string.IsNullOrEmpty(m_position))
            {
                writer.WriteAttributeString("Position", m_position.Replace(Environment.NewLine, "\n")); // Save versions with constant NewLine chars.
            }
            if (!string.IsNullOrEmpty(m_localizationHint))
            {
                writer.WriteAttributeString("LocalizationHint", m_localizationHint.Replace(Environment.NewLine, "\n")); // Save versions with constant NewLine chars.
            }

            // Columns follow the dictionary's enumeration order. Empty or null values are left
            // out, so a cleared column is absent from the saved file and reads as missing after
            // reloading.
            foreach (var pair in m_dict)
            {
                string content = pair.Value;
                if (!string.IsNullOrEmpty(content))
                {
                    content = content.Replace(Environment.NewLine, "\n"); // Save versions with constant NewLine chars.
                    // The "#comment" entry collected by ReadXml is emitted as an XML comment
                    // instead of an element.
                    if (string.Equals(pair.Key, "#comment"))
                    {
                        writer.WriteComment(content);
                    }
                    else
                    {
                        writer.WriteElementString(pair.Key, content);
                    }
                }
            }
        }
    }
}
