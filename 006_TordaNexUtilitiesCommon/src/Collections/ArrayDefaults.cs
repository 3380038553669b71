/*
 * Lazily creates and caches one empty array per element type T for each array shape, so repeated
 * reads of a property return the same instance.
 */
namespace TordaNex.Utilities.Common.Collections
{
  public static class ArrayDefaults<T>
  {
    private static T[] s_empty;

    public static T[] Empty
    {
      get
      {
        return ArrayDefaults<T>.s_empty ?? (ArrayDefaults<T>.s_empty = new T[0]);
      }
    }

    /// <summary>
    /// Rectangular 0 by 0 array, unlike Empty2D, which is a jagged array with no rows.
    /// </summary>
    private static T[,] s_emptyR2;

    public static T[,] EmptyR2
    {
      get
      {
        return ArrayDefaults<T>.s_emptyR2 ?? (ArrayDefaults<T>.s_emptyR2 = new T[0, 0]);
      }
    }

    private static T[][] s_empty2D;

    public static T[][] Empty2D
    {
      get
      {
        return ArrayDefaults<T>.s_empty2D ?? (ArrayDefaults<T>.s_empty2D = new T[0][]);
      }
    }

    private static T[][][] s_empty3D;

    public static T[][][] Empty3D
    {
      get
      {
        return ArrayDefaults<T>.s_empty3D ?? (ArrayDefaults<T>.s_empty3D = new T[0][][]);
      }
    }
  }
}
