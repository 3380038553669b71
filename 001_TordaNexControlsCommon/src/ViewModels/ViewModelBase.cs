using System.ComponentModel;
using System.Diagnostics;
using TordaNex.Utilities.Contracts;

namespace TordaNex.Controls.Common.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns whether an exception is thrown, or if a Debug.Fail() is used
        /// when an invalid property name is passed to the VerifyPropertyName method.
        /// The default value is false, but subclasses used by unit tests might
        /// override this property's getter to return true.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName
        {
            get;
            private set;
        }

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. This
        /// method does not exist in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        protected void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                {
                    throw new System.Exception(msg);
                }
                else
                {
                    Debug.Fail(msg);
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="name">The property that has a new value.</param>
        protected void RaisePropertyChanged(string name)
        {
            Require.That(name, nameof(name)).NotNullOrWhiteSpace();

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void RaisePropertyChanged(params string[] names)
        {
            Require.That(names, nameof(names)).NotNull().AllNotNullOrWhiteSpace();
            foreach (var name in names)
            {
                RaisePropertyChanged(name);
            }
        }
        #endregion // INotifyPropertyChanged Members
    }
}
