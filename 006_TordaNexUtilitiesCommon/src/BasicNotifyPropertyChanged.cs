/*
 * Gives objects a common way to report property changes. Every setter overload compares the old
 * and new value, and only on a difference does it store the new value, raise PropertyChanged and
 * return true. The overloads differ only in how the names are given: caller name, explicit names,
 * a string comparison or a property expression.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace TordaNex.Utilities.Common
{
  /// <summary>
  /// Base of the classes that report property changes; the setters raise PropertyChanged only when
  /// the value really changes.
  /// </summary>
  [Serializable]
  public abstract class BasicNotifyPropertyChanged : INotifyPropertyChanged
  {
    /// <summary>
    /// Handlers are not serialized, so the event is null after deserialization until new handlers
    /// subscribe.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(params string[] propertyNames)
    {
      // The local copy keeps the null check and the calls on the same delegate even if a handler
      // unsubscribes during the loop.
      var handler = PropertyChanged;
      if (handler == null)
        return;
      foreach (var name in propertyNames)
        handler(this, new PropertyChangedEventArgs(name));
    }

    protected bool SetAndRaisePropertyChangedIfNotEqual<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
      // Wrapping the name in an array selects the params overload rather than this one.
      return SetAndRaisePropertyChangedIfNotEqual(ref field, value, new[] { propertyName });
    }

    protected bool SetAndRaisePropertyChangedIfNotEqual<T>(ref T field, T value, params string[] propertyNames)
    {
      if (EqualityComparer<T>.Default.Equals(field, value))
        return false;
      field = value;
      OnPropertyChanged(propertyNames);
      return true;
    }

    /// <summary>
    /// For example, with OrdinalIgnoreCase, setting "abc" to "ABC" keeps "abc" and raises nothing.
    /// </summary>
    protected bool SetAndRaisePropertyChangedIfNotEqual(ref string field, string value, StringComparison comparison, [CallerMemberName] string propertyName = null)
    {
      if (string.Equals(field, value, comparison))
        return false;
      field = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    protected bool SetAndRaisePropertyChangedIfNotEqual<T>(ref T field, T value, Expression<Func<T>> property)
    {
      // Only a body like () => Name casts to MemberExpression. Any other body throws
      // InvalidCastException.
      return SetAndRaisePropertyChangedIfNotEqual(ref field, value, ((MemberExpression)property.Body).Member.Name);
    }
  }
}
