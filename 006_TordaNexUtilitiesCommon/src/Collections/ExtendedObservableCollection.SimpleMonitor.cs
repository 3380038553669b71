/*
 * Nesting counter behind ExtendedObservableCollection's reentrancy guard: Enter raises the count,
 * Dispose lowers it, and Busy is true while any Enter still lacks its Dispose.
 */
using System;
using TordaNex.Utilities.Serialization.Binary;

namespace TordaNex.Utilities.Common.Collections
{
  public partial class ExtendedObservableCollection<T>
  {
    #region class SimpleMonitor -----------------------

    [Serializable]
    private sealed class SimpleMonitor : IDisposable
    {
      private int _busyCount;

      internal Boolean Busy
      {
        get
        {
          return (_busyCount > 0);
        }
      }

      public void Dispose()
      {
        _busyCount--;
      }

      internal void Enter()
      {
        _busyCount++;
      }
    }

    #endregion
  }
}
