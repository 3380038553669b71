/*
 * Adds property-setter, notification and localization helpers on top of the basic view-model base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TordaNex.Utilities.Localization;

namespace TordaNex.Controls.Common.ViewModels
{
    public class ViewModelBaseExtended : ViewModelBase
    {
        /// <summary>
        /// Returns true when the field was written. With equalityCheck false, the value is always
        /// stored and notified. The caller's member name fills propertyName.
        /// </summary>
        protected bool SetAndRaiseProperty<T>(ref T field, T value, bool equalityCheck = true, [CallerMemberName] string propertyName = null)
        {
            if (equalityCheck && EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool RaiseThisProperty([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Any exception from the current localizer returns defaultText instead, so the caller
        /// always gets text.
        /// </summary>
        protected string LocalizeString(string key, string defaultText)
        {
            try
            {
                return Localizer.Current.LocalizeString(key, defaultText);
            }
            catch (Exception)
            {
                return defaultText;
            }

        }
    }
}
