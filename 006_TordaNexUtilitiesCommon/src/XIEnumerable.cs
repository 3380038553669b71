/*
 * Non-generic counterparts of LINQ Count and Any, plus null-or-empty tests; Count uses a
 * collection's own Count when available and otherwise enumerates every element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TordaNex.Utilities.Common.Collections
{
  public static class XIEnumerable
  {
    public static int Count(this IEnumerable me)
    {
      var countable = me as ICollection;
      if (countable != null)
      {
        return countable.Count;
      }
      var gCountable = me as ICollection<object>;
      if (gCountable != null)
      {
        return gCountable.Count;
      }
      return Enumerable.Count(me.Cast<object>());
    }


    /// <summary>
    ///   Frage dem Enum, ob's Inhalt hat!
    ///   <para>
    ///   Zusätzlicher Aufwand für MoveNext/discard beim
    ///   <c>GetEnumerator()</c> ist ungleich groß von count!=0!
    ///   </para>
    /// </summary>
    public static bool Any(this IEnumerable me)
    {
      // Asks for the first element only, disposing the enumerator if it supports it; a null
      // argument throws from GetEnumerator.
      IEnumerator enumerator = me.GetEnumerator();
      try
      {
        return enumerator.MoveNext();
      }
      finally
      {
        var disposable = enumerator as IDisposable;
        if (disposable != null)
        {
          disposable.Dispose();
        }
      }
    }

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> me)
    {
      // Calls LINQ's Any by name, so the call cannot bind to the non-generic Any above.
      return me == null || !Enumerable.Any(me);
    }

    /// <summary>
    /// For collections, reads Count instead of starting an enumeration.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this ICollection<T> me)
    {
      return me == null || me.Count == 0;
    }

    public static bool IsNullOrEmpty(this IEnumerable me)
    {
      return me == null || !me.Any();
    }
  }
}
