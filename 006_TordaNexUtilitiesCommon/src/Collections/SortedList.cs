using System.Collections.Generic;
using System.Linq;

namespace TordaNex.Utilities.Common.Collections
{
  /// <summary>
  /// Despite the name, the list is not kept sorted; only SortListByOccurrences returns an ordering.
  /// </summary>
  public class SortedList<T> : List<T>
  {
    public SortedList()
    {
    }

    public SortedList(List<T> list)
      : base(list)
    {
    }

    /// <summary>
    ///   If there is more than one element with the highest frequency, return the first one.
    /// </summary>
    public T GetMostFrequentElement()
    {
      // Throws InvalidOperationException on an empty list.
      return SortListByOccurrences().First();
    }

    public SortedList<T> SortListByOccurrences()
    {
      // OrderByDescending is a stable sort, so among equally frequent values the first to appear
      // comes first.
      return new SortedList<T>(this.GroupBy(x => x).OrderByDescending(x => x.Count()).Select(x => x.Key).ToList());
    }
  }
}
