using System.Collections.Generic;
using System.ComponentModel;

namespace TordaNex.Utilities.Common.Collections
{
  /// <summary>
  /// Forwards the owner's PropertyChanged to the handlers added here; a handler added twice is
  /// called once.
  /// </summary>
  public sealed class SinglePropertyChangedHandlerCollector
  {
    private readonly List<PropertyChangedEventHandler> m_handlers = new List<PropertyChangedEventHandler>();

    public SinglePropertyChangedHandlerCollector(INotifyPropertyChanged owner)
    {
      owner.PropertyChanged += (sender, e) =>
      {
        foreach (var handler in m_handlers.ToArray())
          handler(sender, e);
      };
    }

    public event PropertyChangedEventHandler PropertyChanged
    {
      add { if (!m_handlers.Contains(value)) m_handlers.Add(value); }
      remove { m_handlers.Remove(value); }
    }
  }
}
