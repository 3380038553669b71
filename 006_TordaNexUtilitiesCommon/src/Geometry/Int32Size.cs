/*
 * Holds an integer width and height and converts them to WPF Size, a DPI-scaled Size or an
 * Int32Rect at the origin.
 */
using System;
using System.Windows;

namespace TordaNex.Utilities.Common.Geometry
{
  // Synopsis:
  //   Size wrapper for int
  [Serializable]
  public struct Int32Size
  {
    public int Width;
    public int Height;

    public Int32Size(int width, int height)
    {
      Width = width;
      Height = height;
    }

    public Size ToSize()
    {
      return new Size(Width, Height);
    }

    public Size ToSizeByDpi(int dpi)
    {
      // 96 is WPF's units-per-inch. Example: dpi 192 gives a factor of 0.5, so a 200-pixel width
      // becomes 100 units.
      var factor = 96.0 / dpi;
      return new Size(factor * Width, factor * Height);
    }

    public System.Windows.Int32Rect ToIntRect()
    {
      return new System.Windows.Int32Rect(0, 0, Width, Height);
    }
  }
}
