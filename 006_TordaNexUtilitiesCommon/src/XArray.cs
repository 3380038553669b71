/*
 * Array helpers: Swap exchanges two elements in place; WrapInArray returns a new one-element array
 * holding the value.
 */
namespace TordaNex.Utilities.Common
{
  public static class XArray
  {
    public static void Swap<T>(this T[] array, int a, int b)
    {
      var temp = array[a];
      array[a] = array[b];
      array[b] = temp;
    }

    public static T[] WrapInArray<T>(this T value)
    {
      return new[] { value };
    }
  }
}
