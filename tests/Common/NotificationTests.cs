/*
 * Checks that BasicNotifyPropertyChanged's setter helper raises PropertyChanged only on a real
 * change, using a sample class with one string and one int property.
 */
using System.Collections.Generic;
using TordaNex.Utilities.Common;
using Xunit;

namespace TordaNex.Tests.Common
{
    public class NotificationTests
    {
        private class Sample : BasicNotifyPropertyChanged
        {
            private string m_name;
            private int m_size;

            public string Name
            {
                get => m_name;
                // OrdinalIgnoreCase makes the change from "a" to "A" count as no change.
                set => SetAndRaisePropertyChangedIfNotEqual(ref m_name, value, System.StringComparison.OrdinalIgnoreCase);
            }

            public int Size
            {
                get => m_size;
                set => SetAndRaisePropertyChangedIfNotEqual(ref m_size, value, () => Size);
            }
        }

        [Fact]
        public void PropertyChangedIsRaisedOnlyOnARealChange()
        {
            var sample = new Sample();
            var raised = new List<string>();
            sample.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            sample.Name = "a";
            sample.Name = "A";
            sample.Size = 3;
            sample.Size = 3;

            // Only the first set of each property raises an event.
            Assert.Equal(new[] { "Name", "Size" }, raised);
        }
    }
}
