/*
 * Checks a stream's CanRead, CanWrite and CanSeek flags, throwing ArgumentException when the
 * capability is missing and otherwise returning the input for chaining.
 */
using System.Diagnostics;
using System.IO;

namespace TordaNex.Utilities.Contracts
{
    public static partial class ValidationExtensions
    {
        [DebuggerHidden]
        public static IValidation<Stream> Readable(this IValidation<Stream> validation)
        {
            // No NotNull runs here, so a null stream throws NullReferenceException from CanRead;
            // put NotNull earlier in the chain to get ArgumentNullException instead.
            if (!validation.Value.CanRead)
            {
                throw new System.ArgumentException($"'{validation.Name}' should be readable", validation.Name);
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<Stream> Writable(this IValidation<Stream> validation)
        {
            if (!validation.Value.CanWrite)
            {
                throw new System.ArgumentException($"'{validation.Name}' should be writable", validation.Name);
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<Stream> Seekable(this IValidation<Stream> validation)
        {
            // Seekability is checked on its own and implies nothing about reading or writing.
            if (!validation.Value.CanSeek)
            {
                throw new System.ArgumentException($"'{validation.Name}' should be seekable", validation.Name);
            }

            return validation;
        }
    }
}
