/*
 * Element-wise and emptiness checks over read-only collections, each returning its input so checks
 * chain. Each first runs NotNull on the collection itself. The element checks then walk it,
 * pairing every element with its zero-based index so the first failing element is named by
 * position. An empty collection passes the element checks and fails only NotEmpty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TordaNex.Utilities.Contracts
{
    public static partial class ValidationExtensions
    {
        [DebuggerHidden]
        public static IValidation<IReadOnlyCollection<T>> AllNotNull<T>(this IValidation<IReadOnlyCollection<T>> validation)
        {
            NotNull(validation);

            // Enumeration is lazy and stops at the first null, so later elements are not visited;
            // for [a, null, null] the message names Element #1.
            var values = validation.Value.Select((e, i) => new { Data = e, Index = i });
            foreach (var obj in values)
            {
                if (obj.Data is null)
                {
                    throw new ArgumentNullException(validation.Name, $"Element #{obj.Index} of '{validation.Name}' was null");
                }
            }
            return validation;
        }

        [DebuggerHidden]
        public static IValidation<IReadOnlyCollection<string>> AllNotNullOrWhiteSpace(this IValidation<IReadOnlyCollection<string>> validation)
        {
            NotNull(validation);

            var values = validation.Value.Select((e, i) => new { Data = e, Index = i });
            foreach (var obj in values)
            {
                if (string.IsNullOrWhiteSpace(obj.Data))
                {
                    // Empty and white-space entries raise ArgumentNullException too, not
                    // ArgumentException.
                    throw new ArgumentNullException (validation.Name, $"Element #{obj.Index} of '{validation.Name}' was null, empty or white-space");
                }
            }

            return validation;
        }

        [DebuggerHidden]
        public static IValidation<IReadOnlyCollection<T>> AllSatisfy<T>(this IValidation<IReadOnlyCollection<T>> validation, Predicate<T> condition, string shortDescription = null)
        {
            // Wraps the fixed text in a function so both overloads share one checking path.
            return AllSatisfy(validation, condition, _ => shortDescription);
        }

        [DebuggerHidden]
        public static IValidation<IReadOnlyCollection<T>> AllSatisfy<T>(this IValidation<IReadOnlyCollection<T>> validation, Predicate<T> condition, Func<IValidation<IReadOnlyCollection<T>>, string> lazyShortDescription)
        {
            NotNull(validation);

            var values = validation.Value.Select((e, i) => new { Data = e, Index = i });
            foreach (var obj in values)
            {
                if (!condition(obj.Data))
                {
                    // The description is built only on failure, so a costly description adds no
                    // cost when every element passes.
                    string shortDescription = lazyShortDescription(validation);
                    // The failing element itself is formatted into the message. A null or
                    // white-space description drops the quoted suffix.
                    throw new ArgumentException(
                        $"Element #{obj.Index} ({obj.Data}) of '{validation.Name}' does not satisfy condition" + (string.IsNullOrWhiteSpace(shortDescription) ? "" : $" '{shortDescription}'"),
                        validation.Name);
                }
            }
            return validation;
        }
        
        [DebuggerHidden]
        public static IValidation<IReadOnlyCollection<T>> NotEmpty<T>(this IValidation<IReadOnlyCollection<T>> validation)
        {
            NotNull(validation);

            // Any needs at most one element to decide, so the collection is not counted or walked
            // in full.
            if (!validation.Value.Any())
            {
                throw new ArgumentException($"'{validation.Name}' should not be empty", validation.Name);
            }

            return validation;
        }
    }
}
