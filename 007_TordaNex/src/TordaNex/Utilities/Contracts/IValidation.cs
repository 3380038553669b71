/*
 * Pairs a value under check with the name reported in exceptions.
 */
using JetBrains.Annotations;

namespace TordaNex.Utilities.Contracts
{
    public interface IValidation<out T>
    {
        string Name { get; }

        [CanBeNull]
        T Value { get; }
    }
}
