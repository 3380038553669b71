/*
 * Checks that Require's chained checks pass the value through unchanged and that a failing check
 * throws with the parameter name.
 */
using System;
using TordaNex.Utilities.Contracts;
using Xunit;

namespace TordaNex.Tests.Contracts
{
    public class RequireTests
    {
        [Fact]
        public void PassingChecksReturnTheValidationAndFailingOnesNameTheArgument()
        {
            var names = new[] { "a", "b" };
            Assert.Same(names, Require.That(names, "names").NotNull().AllNotNullOrWhiteSpace().Value);

            var ex = Assert.Throws<ArgumentNullException>(() => Require.That(new[] { "a", " " }, "names").NotNull().AllNotNullOrWhiteSpace());
            Assert.Equal("names", ex.ParamName);
            // Element #1 is the zero-based index of the whitespace entry.
            Assert.Contains("Element #1", ex.Message);
        }
    }
}
