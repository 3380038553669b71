/*
 * Delegate reporting several changed property names of one sender in a single call.
 */
using System.ComponentModel;

namespace TordaNex.Utilities.Common
{
  public delegate void PropertiesChangedEventHandler(INotifyPropertyChanged sender, string[] properties);
}
