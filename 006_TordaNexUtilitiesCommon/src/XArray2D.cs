/*
 * Reads a rectangular two-dimensional array as a sequence or list, optionally limited to one row,
 * one column or one cell.
 */
using System.Collections.Generic;
using System.Linq;

namespace TordaNex.Utilities.Common
{
  public static class XArray2D
  {
    /// <summary>
    /// Unlike EnumerableFrom, a null array yields null rather than an empty result.
    /// </summary>
    public static IList<T> EnumerableCopyFrom<T>(this T[,] array2D)
    {
      if (array2D == null)
      {
        return null;
      }
      return array2D.EnumerableFrom().ToList();
    }

    public static IList<T> EnumerableCopyFrom<T>(this T[,] array2D, int? i1, int? i2)
    {
      if (array2D == null)
      {
        return null;
      }
      return array2D.EnumerableFrom(i1, i2).ToList();
    }

    public static IEnumerable<T> EnumerableFrom<T>(this T[,] array2D)
    {
      return array2D.EnumerableFrom(null, null);
    }

    /// <summary>
    /// i1 alone yields row i1, i2 alone yields column i2, both yield that one cell, and neither
    /// yields all cells row by row; for a 2x3 array, i1 = 1 yields [1,0], [1,1], [1,2]. Evaluation
    /// is deferred, so a null array gives an empty sequence and a bad index throws only once
    /// enumerated.
    /// </summary>
    public static IEnumerable<T> EnumerableFrom<T>(this T[,] array2D, int? i1, int? i2)
    {
      if (array2D == null)
      {
        yield break;
      }
      if (i1.HasValue)
      {
        if (i2.HasValue)
        {
          yield return array2D[i1.Value, i2.Value];
        }
        else
        {
          for (var j = 0; j < array2D.GetLength(1); j++)
          {
            yield return array2D[i1.Value, j];
          }
        }
      }
      else if (i2.HasValue)
      {
        for (var i = 0; i < array2D.GetLength(0); i++)
        {
          yield return array2D[i, i2.Value];
        }
      }
      else
      {
        for (var i = 0; i < array2D.GetLength(0); i++)
        {
          for (var j = 0; j < array2D.GetLength(1); j++)
          {
            yield return array2D[i, j];
          }
        }
      }
    }
  }
}
