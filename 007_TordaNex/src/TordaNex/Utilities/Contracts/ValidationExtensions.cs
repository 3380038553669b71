/*
 * Guard methods that test one named value and either throw an argument exception carrying that
 * name or return the same validation. Calls therefore chain left to right and stop at the first
 * failure. Null, pointer, GUID, ordering, floating-point and enum checks live here, and the
 * generic NotNull is also the first step of the collection checks. Ordering checks rely on
 * IComparable<T>, so a null reference Value throws NullReferenceException from CompareTo.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace TordaNex.Utilities.Contracts
{
    public static partial class ValidationExtensions
    {
        [DebuggerHidden]
        public static IValidation<T> NotNull<T>(this IValidation<T> validation)
        {
            // For a non-nullable value type, `is null` is never true, so this fails only for null
            // references and for Nullable values that hold no value.
            if (validation.Value is null)
            {
                throw new ArgumentNullException(validation.Name, $"'{validation.Name}' should not be null");
            }

            return validation;
        }

        /// <summary>
        /// This non-generic overload is chosen for IValidation&lt;IntPtr&gt; and treats IntPtr.Zero
        /// as the null pointer.
        /// </summary>
        [DebuggerHidden]
        public static IValidation<IntPtr> NotNull(this IValidation<IntPtr> validation)
        {
            if (validation.Value == IntPtr.Zero)
            {
                throw new ArgumentNullException(validation.Name, $"'{validation.Name}' should not be null");
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> Satisfies<T>(this IValidation<T> validation, Predicate<T> condition, string shortDescription = null)
        {
            // The predicate receives the raw Value, which may be null. An empty or white-space
            // description leaves the message without a quoted suffix.
            if (!condition(validation.Value))
            {
                throw new ArgumentException("'" + validation.Name + "' does not satisfy condition" + (string.IsNullOrWhiteSpace(shortDescription) ? "" : $" '{shortDescription}'"), validation.Name);
            }
            return validation;
        }

        [DebuggerHidden]
        public static IValidation<Guid> IsValid(this IValidation<Guid> validation)
        {
            // Only Guid.Empty is rejected.
            if (validation.Value == Guid.Empty)
            {
                throw new ArgumentException($"'{validation.Name}' should not be empty", validation.Name);
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> GreaterThan<T>(this IValidation<T> validation, T value) where T : IComparable<T>
        {
            // Strict bound: with a limit of 5, a Value of 5 gives CompareTo 0 and throws, while 6
            // passes. The actual value is stored in ActualValue.
            if (validation.Value.CompareTo(value) <= 0)
            {
                throw new ArgumentOutOfRangeException(validation.Name, validation.Value, $"'{validation.Name}' should be greater than {value} but was {validation.Value}");
            }
            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> GreaterThanOrEqualTo<T>(this IValidation<T> validation, T value) where T : IComparable<T>
        {
            // Inclusive bound: with a limit of 5, a Value of 5 passes and 4 throws.
            if (validation.Value.CompareTo(value) < 0)
            {
                throw new ArgumentOutOfRangeException(validation.Name, validation.Value, $"'{validation.Name}' should be greater than or equal to {value} but was {validation.Value}");
            }
            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> InRange<T>(this IValidation<T> validation, T lowerInclusiveLimit, T upperInclusiveLimit) where T : IComparable<T>
        {
            // Both ends are inclusive: for [1,10], 1 and 10 pass while 0 and 11 throw. If the
            // lower limit exceeds the upper, every Value fails one of the two comparisons.
            if (validation.Value.CompareTo(lowerInclusiveLimit) < 0 || validation.Value.CompareTo(upperInclusiveLimit) > 0)
            {
                throw new ArgumentOutOfRangeException(validation.Name, validation.Value, $"'{validation.Name}' should be in range [{lowerInclusiveLimit},{upperInclusiveLimit}] but was {validation.Value}");
            }
            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> LessThan<T>(this IValidation<T> validation, T value) where T : IComparable<T>
        {
            // Strict: with a limit of 5, a Value of 5 throws and 4 passes.
            if (validation.Value.CompareTo(value) >= 0)
            {
                throw new ArgumentOutOfRangeException(validation.Name, validation.Value, $"'{validation.Name}' should be less than {value} but was {validation.Value}");
            }
            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> LessThanOrEqualTo<T>(this IValidation<T> validation, T value) where T : IComparable<T>
        {
            // Inclusive: with a limit of 5, a Value of 5 passes and 6 throws.
            if (validation.Value.CompareTo(value) > 0)
            {
                throw new ArgumentOutOfRangeException(validation.Name, validation.Value, $"'{validation.Name}' should be less than or equal to {value} but was {validation.Value}");
            }
            return validation;
        }

        [DebuggerHidden]
        public static IValidation<double> NotNan(this IValidation<double> validation)
        {
            // Infinities are not NaN and pass here; chain NotInfinity to reject them.
            if (double.IsNaN(validation.Value))
            {
                throw new ArgumentException($"'{validation.Name}' should not be NaN", validation.Name);
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<double> NotInfinity(this IValidation<double> validation)
        {
            // Catches both positive and negative infinity but lets NaN through.
            if (double.IsInfinity(validation.Value))
            {
                throw new ArgumentException($"'{validation.Name}' should not be Infinity", validation.Name);
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> Defined<T>(this IValidation<T> validation, params T[] acceptableValues) where T : Enum
        {
            // Membership is tested against the given list only, so an empty list rejects every
            // value, and named enum members left out of the list fail too.
            if (!acceptableValues.Contains(validation.Value))
            {
                throw new ArgumentException($"\'{validation.Name}' should be one of ({string.Join(", ", acceptableValues)}) but was {validation.Value}", validation.Name);
            }

            return validation;
        }

        /// <summary>
        /// When called with no arguments, this overload is chosen over the params one, because C#
        /// prefers a method applicable in its normal form.
        /// </summary>
        [DebuggerHidden]
        public static IValidation<T> Defined<T>(this IValidation<T> validation) where T : Enum
        {
            // Enum.IsDefined matches only named constants, so a combination of flags with no name
            // of its own fails; a value equal to 1|2 fails unless some member equals 3.
            if (!Enum.IsDefined(typeof(T), validation.Value))
            {
                throw new ArgumentException($"'{validation.Name}' should be one of ({string.Join(", ", Enum.GetNames(typeof(T)))}) but was {validation.Value}", validation.Name);
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<T> OneOf<T>(this IValidation<T> validation, params T[] acceptableValues) where T : IEquatable<T>
        {
            // Contains uses default equality over the array, so an empty list rejects everything,
            // and a null Value passes only if the list also holds null.
            if (!acceptableValues.Contains(validation.Value))
            {
                throw new ArgumentException($"\'{validation.Name}' should be one of ({string.Join(", ", acceptableValues)}) but was {validation.Value}", validation.Name);
            }

            return validation;
        }
    }
}
