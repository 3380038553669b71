/*
 * An observable list built on Collection<T>. After a change it raises PropertyChanged for Count
 * and Item[] and then CollectionChanged. It also raises ItemRegistered and ItemUnregistered for
 * items entering or leaving the list. The Collection<T> overrides handle single-item edits.
 * AddRange, RemoveRange and Reset change many items through the base methods and then raise one
 * batch notification. Event dispatch runs inside BlockReentrancy, counted by SimpleMonitor, and
 * the mutating methods call CheckReentrancy first. CollectionView subscribers are refreshed
 * instead of receiving the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using TordaNex.Utilities.Serialization.Binary;

namespace TordaNex.Utilities.Common.Collections
{
  using Math = System.Math;
  /// <summary>
  /// Payload for ItemRegistered and ItemUnregistered; Added is true for a registration and false
  /// for an unregistration.
  /// </summary>
  public class ItemHandlerEventArgs<T> : EventArgs
  {
    private readonly T m_item;
    private readonly bool m_added;

    public ItemHandlerEventArgs(T item, bool added)
    {
      m_item = item;
      m_added = added;
    }

    public T Item
    {
      get
      {
        return m_item;
      }
    }

    public bool Added
    {
      get
      {
        return m_added;
      }
    }
  }

  [Serializable]
  public partial class ExtendedObservableCollection<T> : Collection<T>, INotifyCollectionChanged, INotifyPropertyChanged
  {
    private const string CountString = "Count";
    private const string IndexerName = "Item[]";

    /// <summary>
    /// Shared reentrancy counter: BlockReentrancy increments it and disposing the returned object
    /// decrements it, so Busy is true only while OnCollectionChanged dispatches.
    /// </summary>
    private readonly SimpleMonitor m_monitor;

    /// <summary>
    /// Handler lists are excluded from serialization, so subscribers are not written out with the
    /// collection.
    /// </summary>
    [field: NonSerialized]
    [field: NoSer]
    public event ItemHandler ItemRegistered;

    [field: NonSerialized]
    [field: NoSer]
    public event ItemHandler ItemUnregistered;

    [NonSerialized]
    [NoSer]
    private SinglePropertyChangedHandlerCollector m_singlePropertyChangedHandlerCollector;

    public delegate void ItemHandler(Object sender, ItemHandlerEventArgs<T> args);

    /// <summary>
    /// Called once an item is in the list (inserted, set, copied in or wrapped), before the
    /// property and collection notifications; being virtual, derived classes can track items
    /// without subscribing.
    /// </summary>
    public virtual void OnRegisterItem(T item)
    {
      ItemHandler @event = ItemRegistered;

      if (@event != null)
      {
        @event(this, new ItemHandlerEventArgs<T>(item, true));
      }
    }

    /// <summary>
    /// Most callers invoke this after the base removal, so handlers no longer find the item in the
    /// list; Reset calls it before overwriting an item in the overlapping range.
    /// </summary>
    public virtual void OnUnregisterItem(T item)
    {
      ItemHandler @event = ItemUnregistered;

      if (@event != null)
      {
        @event(this, new ItemHandlerEventArgs<T>(item, false));
      }
    }

    /// <summary>
    ///   Initialisiert eine neue Instanz der <see cref="ExtendedObservableCollection{T}"/> Klasse
    ///   die leer ist.
    /// </summary>
    public ExtendedObservableCollection()
    {
      m_monitor = new SimpleMonitor();
    }

    /// <summary>
    ///   Initialisiert eine neue Instanz der <see cref="ExtendedObservableCollection{T}"/> Klasse, die die 
    ///   Elemente der angegebenen Auflistung enthält.
    /// </summary>
    /// <param name="collection">Die Sammlung von Elementen im Kopierender neuen Liste.</param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> ist <b>null</b>.</exception>
    public ExtendedObservableCollection(IEnumerable<T> collection)
    {
      m_monitor = new SimpleMonitor();

      if (collection == null)
      {
        throw new ArgumentNullException("collection");
      }

      // Copies into the base list with register calls only and no change notifications;
      // ItemRegistered cannot have handlers yet, so only an OnRegisterItem override sees them.
      CopyFrom(collection);
    }

    /// <summary>
    ///   Initialisiert eine neue Instanz der <see cref="ExtendedObservableCollection{T}"/> 
    ///   Klasse
    ///   als Wrapper für die angegebene Liste.
    /// </summary>
    /// <param name="list">Die Liste, die umschlossen werden soll.</param>
    public ExtendedObservableCollection(List<T> list)
      : base(list ?? new List<T>())
    {
      m_monitor = new SimpleMonitor();

      // Collection<T> wraps the given list rather than copying it, so edits made directly to that
      // list bypass every notification; a null list becomes a new empty one.
      RegisterAll();
    }

    private void RegisterAll()
    {
      foreach (var item in Items)
      {
        OnRegisterItem(item);
      }
    }

    #region INotifyCollectionChanged

    [field: NonSerialized]
    [field: NoSer]
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    #endregion

    #region INotifyPropertyChanged

    /// <summary>
    /// Explicit interface event forwards to the public PropertyChanged, so both share one handler
    /// list.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
      add
      {
        PropertyChanged += value;
      }
      remove
      {
        PropertyChanged -= value;
      }
    }

    [field: NonSerialized]
    [field: NoSer]
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region methods

    /// <summary>
    /// Returns the shared monitor itself, so nested blocks stack: each using scope adds one to the
    /// count and removes it on dispose.
    /// </summary>
    protected IDisposable BlockReentrancy()
    {
      m_monitor.Enter();
      return m_monitor;
    }

    /// <summary>
    /// Throws only while a CollectionChanged dispatch is running and more than one handler is
    /// attached; a single handler may still change the collection from inside its callback.
    /// </summary>
    protected void CheckReentrancy()
    {
      if (m_monitor.Busy && CollectionChanged != null && CollectionChanged.GetInvocationList().Length > 1)
      {
        throw new InvalidOperationException("Observable collection reentrancy not allowed");
      }
    }

    protected override void ClearItems()
    {
      CheckReentrancy();
      if (Count == 0)
      {
        return;
      }

      // Snapshot taken before clearing so unregistration and the Remove event can report the
      // removed items.
      var removedItems = this.ToArray();

      base.ClearItems();

      foreach (var item in removedItems)
      {
        OnUnregisterItem(item);
      }

      OnPropertyChanged(CountString, IndexerName);
      // Remove with a list and no index; an empty collection has already returned without any
      // event.
      OnCollectionChanged(NotifyCollectionChangedAction.Remove, removedItems);
    }

    public void Reset(IEnumerable<T> range)
    {
      // A null range empties the collection through ClearItems, which raises a Remove event rather
      // than Reset.
      if (range == null)
      {
        //Reset() erwartet IEnum extrem iinsinnigerweise 
        //auch wenn an int-Array angehängt.
        ClearItems();
        return;
      }
      CheckReentrancy();
      var newItems = range.ToArray();
      var oldItems = this.ToArray();

      var oldLength = oldItems.Length;
      var newLength = newItems.Length;
      var commonLength = Math.Min(newLength, oldLength);
      // Example: 5 old and 3 new items give commonLength 3; this loop overwrites slots 0 to 2, the
      // next removes indexes 4 then 3, and the third adds nothing.
      for (var i = 0; i < commonLength; i++)
      {
        OnUnregisterItem(oldItems[i]);

        base.SetItem(i, newItems[i]);

        OnRegisterItem(newItems[i]);
      }

      // Removes from the end so the lower indexes still to be visited stay valid.
      for (var i = oldLength - 1; i >= commonLength; i--)
      {
        base.RemoveItem(i);

        OnUnregisterItem(oldItems[i]);
      }

      for (var i = commonLength; i < newLength; i++)
      {
        base.InsertItem(i, newItems[i]);

        OnRegisterItem(newItems[i]);
      }

      // Count is reported only when the length changed, Item[] always, and one Reset event
      // replaces per-item events.
      if (oldLength == newLength) //dann ist commonLength==operativ gültige Endlänge
      {
        OnPropertyChanged(IndexerName);
      }
      else
      {
        OnPropertyChanged(CountString, IndexerName);
      }

      OnCollectionReset();
    }

    public void AddRange(IEnumerable<T> range)
    {
      // Reentrancy is checked before the null test, so even a null range throws during a blocked
      // dispatch.
      CheckReentrancy();
      if (range == null)
      {
        return;
      }

      int startIndex = Count;
      var changedItems = new List<T>(Count);
      // Items go in through base.InsertItem, avoiding one Add event per item, while registration
      // still happens for each.
      foreach (var item in range)
      {
        changedItems.Add(item);
        base.InsertItem(startIndex++, item);
        OnRegisterItem(item);
      }

      if (changedItems.Count > 0)
      {
        OnPropertyChanged(CountString, IndexerName);
        // startIndex has advanced by the number added, so subtracting gives the original Count;
        // Count 4 plus 2 items reports index 4.
        OnCollectionChanged(NotifyCollectionChangedAction.Add, changedItems, startIndex - changedItems.Count);
      }
    }

    public void RemoveRange(int startIndex, int count)
    {
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("count");
      }

      switch (count)
      {
        case 0:
        {
          return;
        }

        // One item goes through RemoveAt, so the RemoveItem override checks the index and raises a
        // single-item event.
        case 1:
        {
          RemoveAt(startIndex);
          return;
        }

        default:
          {
            CheckReentrancy();
            if (startIndex < 0)
            {
              throw new ArgumentOutOfRangeException("startIndex");
            }
            if (startIndex + count > Count)
            {
              throw new ArgumentOutOfRangeException("count");
            }

            var removedItems = new T[count];
            // Removes from the highest index down and stores each item at i - startIndex, keeping
            // list order; startIndex 2, count 3 removes 4, 3, 2 into slots 2, 1, 0.
            for (int i = startIndex + count - 1; i >= startIndex; i--)
            {
              removedItems[i - startIndex] = this[i];
              base.RemoveItem(i);
              OnUnregisterItem(removedItems[i - startIndex]);
            }

            OnPropertyChanged(CountString, IndexerName);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, removedItems, startIndex);
            return;
          }
      }
    }

    /// <summary>
    /// Matches contents to collection by default equality: each element whose value is absent from
    /// collection is removed with its own event, then values new to this list are appended in
    /// collection order through AddRange. Kept items keep their order, and duplicates in collection
    /// are all added: [a, b] aligned to [b, c, c] gives [b, c, c]. collection is enumerated three
    /// times.
    /// </summary>
    public void Align(IEnumerable<T> collection)
    {
      if (collection == null)
      {
        throw new ArgumentNullException("collection");
      }

      var removals = new HashSet<T>(this.Except(collection));
      var additions = new HashSet<T>(collection.Except(this));

      for (var i = Count - 1; i >= 0; i--)
      {
        if (removals.Contains(this[i]))
        {
          RemoveAt(i);
        }
      }

      AddRange(collection.Where(additions.Contains));
    }

    /// <summary>
    /// Adds straight to Items, bypassing InsertItem, so there is no reentrancy check and no change
    /// notification, only registration.
    /// </summary>
    private void CopyFrom(IEnumerable<T> collection)
    {
      IList<T> items = Items;
      if ((collection != null) && (items != null))
      {
        using (IEnumerator<T> enumerator = collection.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            items.Add(enumerator.Current);
            OnRegisterItem(enumerator.Current);
          }
        }
      }
    }

    /// <summary>
    /// The item is already in the list and registered before Count, Item[] and Add are raised.
    /// </summary>
    protected override void InsertItem(int index, T item)
    {
      CheckReentrancy();
      base.InsertItem(index, item);

      OnRegisterItem(item);
      OnPropertyChanged(CountString, IndexerName);
      OnCollectionChanged(NotifyCollectionChangedAction.Add, item, index);
    }

    public void Move(int oldIndex, int newIndex)
    {
      MoveItem(oldIndex, newIndex);
    }

    /// <summary>
    /// Writes go to Items directly, bypassing SetItem, so nothing is registered or unregistered.
    /// With oldIndex 1 and newIndex 3, slots 2 and 3 shift down one and the moved item lands in
    /// slot 3. Only Item[] is raised because Count does not change.
    /// </summary>
    protected virtual void MoveItem(int oldIndex, int newIndex)
    {
      CheckReentrancy();

      // Shifts the items between the two positions in the underlying list one step at a time, so
      // only the final Move is raised.
      var removedItem = this[oldIndex];
      if (oldIndex < newIndex)
      {
        for (int i = oldIndex; i < newIndex; i++)
        {
          Items[i] = Items[i + 1];
        }
      }
      else
      {
        for (int i = oldIndex; i > newIndex; i--)
        {
          Items[i] = Items[i - 1];
        }
      }

      Items[newIndex] = removedItem;

      OnPropertyChanged(IndexerName);
      OnCollectionChanged(NotifyCollectionChangedAction.Move, removedItem, newIndex, oldIndex);
    }

    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      // Local copy, so the null check and the loop use the same handler list even if subscriptions
      // change meanwhile.
      var eventHandler = CollectionChanged;

      if (eventHandler != null)
      {
        // Handlers run with the monitor busy, which is the state CheckReentrancy tests.
        using (BlockReentrancy())
        {
          // A handler that belongs to a CollectionView refreshes the view instead of receiving the
          // event, which also lets it accept multi-item events it would otherwise reject.
          foreach (NotifyCollectionChangedEventHandler handler in eventHandler.GetInvocationList())
          {
            var view = handler.Target as CollectionView;
            if (view != null)
            {
              view.Refresh();
            }
            else
            {
              handler(this, e);
            }
          }
        }
      }
    }

    protected void OnCollectionChanged(NotifyCollectionChangedAction action, T item, int index)
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
    }

    protected void OnCollectionChanged(NotifyCollectionChangedAction action, T item, int index, int oldIndex)
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index, oldIndex));
    }

    /// <summary>
    /// The framework's Replace constructor takes the new item before the old one, hence the swapped
    /// argument order.
    /// </summary>
    protected void OnCollectionChanged(NotifyCollectionChangedAction action, T oldItem, T newItem, int index)
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, newItem, oldItem, index));
    }

    protected void OnCollectionReset()
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    protected void OnCollectionChanged(NotifyCollectionChangedAction action, IList<T> changedItems)
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, (IList)changedItems));
    }

    protected void OnCollectionChanged(NotifyCollectionChangedAction action, IList<T> changedItems, int index)
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, (IList)changedItems, index));
    }

    protected void OnCollectionReplace(IList<T> newItems, IList<T> oldItems)
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, (IList)newItems, (IList)oldItems));
    }

    protected void OnCollectionReplace(IList<T> newItems, IList<T> oldItems, int startingIndex)
    {
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, (IList)newItems, (IList)oldItems, startingIndex));
    }

    /// <summary>
    ///   Operation ohne Dopplungen möglich.
    /// </summary>
    public SinglePropertyChangedHandlerCollector SinglePropertyChanged
    {
      // Created on first access and bound to this collection; the field is not serialized, so a
      // deserialized collection builds a new one here.
      get
      {
        return m_singlePropertyChangedHandlerCollector ?? (m_singlePropertyChangedHandlerCollector = new SinglePropertyChangedHandlerCollector(this));
      }
    }

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      var eventHandler = PropertyChanged;

      if (eventHandler != null)
      {
        eventHandler(this, e);
      }
    }

    private void OnPropertyChanged(string propertyName)
    {
      OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Raises one event per name in the given order, e.g. Count before Item[].
    /// </summary>
    private void OnPropertyChanged(params string[] propertyNames)
    {
      foreach (var propertyName in propertyNames)
      {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
      }
    }

    protected override void RemoveItem(int index)
    {
      CheckReentrancy();

      // Read before removal so it can be passed to unregistration and to the Remove event.
      var removedItem = this[index];

      base.RemoveItem(index);

      OnUnregisterItem(removedItem);
      OnPropertyChanged(CountString, IndexerName);
      OnCollectionChanged(NotifyCollectionChangedAction.Remove, removedItem, index);
    }

    protected override void SetItem(int index, T item)
    {
      CheckReentrancy();
      // Old item captured before the overwrite; it is unregistered after the set, and the Replace
      // event carries both items.
      T oldItem = this[index];
      base.SetItem(index, item);

      OnUnregisterItem(oldItem);
      OnRegisterItem(item);
      OnPropertyChanged(IndexerName);
      OnCollectionChanged(NotifyCollectionChangedAction.Replace, oldItem, item, index);
    }

    #endregion
  }
}
