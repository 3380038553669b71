using System.Diagnostics;

namespace TordaNex.Utilities.Contracts
{
    /// <summary>
    /// Entry of the argument checks: Require.That(value, nameof(value)) followed by the
    /// <see cref="ValidationExtensions"/> checks, each of which throws on failure.
    /// </summary>
    public static class Require
    {
        [DebuggerHidden]
        public static IValidation<T> That<T>(T value, string name)
        {
            return new Validation<T>(value, name);
        }

        private sealed class Validation<T> : IValidation<T>
        {
            public Validation(T value, string name)
            {
                Value = value;
                Name = name;
            }

            public string Name { get; }

            public T Value { get; }
        }
    }
}
