using System.Runtime.CompilerServices;
using TordaNex.Utilities.Common;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Wrapper for any type
    /// </summary>
    /// <typeparam name="T">The type of valuebox</typeparam>
    public class ValueBox<T> : BasicNotifyPropertyChanged
    {
        private T m_value;

        /// <summary>
        /// Setting an equal value raises no PropertyChanged, so bound views update only on a real
        /// change.
        /// </summary>
        public T Value
        {
            get { return m_value;}
            set
            {
                SetAndRaisePropertyChangedIfNotEqual(ref m_value, value);
            }
        }
    }
}
