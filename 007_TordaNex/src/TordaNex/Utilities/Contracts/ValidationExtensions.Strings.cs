/*
 * String content checks that throw on failure and return their input for chaining.
 */
using System;
using System.Diagnostics;

namespace TordaNex.Utilities.Contracts
{
    public static partial class ValidationExtensions
    {
        [DebuggerHidden]
        public static IValidation<string> NotNullOrWhiteSpace(this IValidation<string> validation)
        {
            if (string.IsNullOrWhiteSpace(validation.Value))
            {
                // Null, empty and white-space values all map to ArgumentNullException.
                throw new ArgumentNullException(validation.Name, $"'{validation.Name}' should not be null, empty or white-space");
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<string> StartsWith(this IValidation<string> validation, string expectedPrefix, StringComparison comparisonType = StringComparison.CurrentCulture)
        {
            // Comparison defaults to the current culture, so results can vary with the thread's
            // culture; pass StringComparison.Ordinal to compare code points. An empty prefix
            // always matches, and a null Value throws NullReferenceException here.
            if (!validation.Value.StartsWith(expectedPrefix, comparisonType))
            {
                throw new ArgumentException($"'{validation.Name}' should start with '{expectedPrefix}'", validation.Name);
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<string> EndsWith(this IValidation<string> validation, string expectedSuffix, StringComparison comparisonType = StringComparison.CurrentCulture)
        {
            // Same rules as StartsWith: the comparison is culture-sensitive by default, and an
            // empty suffix always matches.
            if (!validation.Value.EndsWith(expectedSuffix, comparisonType))
            {
                throw new ArgumentException($"'{validation.Name}' should end with '{expectedSuffix}'", validation.Name);
            }

            return validation;
        }
    }
}
