/*
 * Exception carrying the key that could not be localized. Its message is built from that key, and
 * ToString returns only the message, without inner exception or stack trace.
 */
using System;

namespace TordaNex.Utilities.Localization
{
    public class LocalizerException : Exception
    {
        public readonly string Key;

        public LocalizerException(string key)
            : this(key, null)
        {
        }

        public LocalizerException(string key, Exception innerException)
            : base("", innerException)
        {
            Key = key;
        }

        public override string Message
        {
            get { return string.Format("Unable to localize string with key \"{0}\"!", Key); }
        }

        public override string ToString()
        {
            return this.Message;
        }
    }
}
