using System;

namespace TordaNex.Utilities.Localization
{
    /// <summary>
    /// Provides information about a change in language
    /// </summary>
    public class LanguageChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Language name as given by the raiser. It is stored unchecked, so it may be null or
        /// empty.
        /// </summary>
        private readonly string m_language;

        /// <summary>
        /// Constructs an event argument given the new language
        /// </summary>
        /// <param name="l">New language</param>
        public LanguageChangeEventArgs(string l)
        {
            m_language = l;
        }

        /// <summary>
        /// Gets the new language
        /// </summary>
        public string Language { get { return m_language; } }
    }
}
