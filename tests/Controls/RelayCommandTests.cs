/*
 * Checks relay command equality: commands built from different lambdas differ, while two built
 * from one delegate are equal and hash alike.
 */
using System;
using System.Threading.Tasks;
using TordaNex.Controls.Common.Commands;
using Xunit;

namespace TordaNex.Tests.Controls
{
    public class RelayCommandTests
    {
        /// <summary>
        /// Derived only to reach RelayCommandBase's constructor that takes an async delegate.
        /// </summary>
        private class AsyncCommand : RelayCommandBase
        {
            public AsyncCommand(Func<object, Task> execute) : base(execute) { }
        }

        [Fact]
        public void CommandsAreEqualOnlyForTheSameDelegatesAndEqualOnesHashAlike()
        {
            var ran = 0;
            Assert.False(new RelayCommand(() => ran++).Equals(new RelayCommand(() => ran--)));

            // The same delegate instance goes to both commands.
            Func<object, Task> execute = _ => Task.Delay(0);
            var first = new AsyncCommand(execute);
            var second = new AsyncCommand(execute);
            Assert.True(first.Equals(second));
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
        }
    }
}
