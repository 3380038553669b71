using System;

namespace TordaNex.Utilities.Localization
{
    /// <remarks/>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Method, AllowMultiple = false)]
    public class LocalizableAttribute : Attribute
    {
        /// <summary>
        /// Prefix to use for localizable keys for members of the
        /// class. This may be tweaked on a case-by-case basis for enumerations.
        /// </summary>
        public string Prefix;

        /// <summary>
        /// Whether the given enum should be localizable
        /// </summary>
        public bool Localizable = true;
    }

    /// <remarks/>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class LocalizableEnumValueAttribute : Attribute
    {
        /// <summary>
        /// Key suffix to use. If not set, the member name is used as suffix.
        /// </summary>
        public string KeySuffix;

        /// <summary>
        /// Specifies a key to use fully instead of using a prefix and a suffix
        /// </summary>
        public string FullKey;

        /// <summary>
        /// Specifies a default translation to use
        /// </summary>
        public string Default;

        /// <summary>
        /// Specifies whether the value should be localizable
        /// </summary>
        public bool Localizable = true;

        /// <remarks/>
        public LocalizableEnumValueAttribute()
        {
        }

        /// <remarks/>
        public LocalizableEnumValueAttribute(string englishDefault)
        {
            // Only sets the fallback text. The key still comes from the prefix and member name
            // unless KeySuffix or FullKey is set.
            Default = englishDefault;
        }

        /// <summary>
        /// Retrieves a localization key for the given prefix and name
        /// </summary>
        /// <param name="prefix">Prefix</param>
        /// <param name="name">Name, if not overriden in attribute</param>
        /// <returns></returns>
        public string GetLocalizationKey(string prefix, string name)
        {
            // A non-localizable value yields no key, even when FullKey is set. Otherwise FullKey
            // overrides both prefix and suffix.
            if(!Localizable) return null;
            if(FullKey != null) return FullKey;
            // For prefix "Colors" and member Red with no suffix this gives "Colors.Red". A null
            // prefix gives ".Red".
            return string.Format("{0}.{1}", prefix, KeySuffix ?? name);
        }
    }
}
