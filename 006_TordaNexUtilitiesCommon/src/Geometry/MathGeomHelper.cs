using System.Windows;

namespace TordaNex.Utilities.Common.Geometry
{
  public static class MathGeomHelper
  {
    /// <summary>Marks "no point"; a real value (not NaN), so it can be compared with ==.</summary>
    public static readonly Point NilPoint = new Point(double.MinValue, double.MinValue);

    /// <summary>Length of the diagonal of a w×h rectangle.</summary>
    public static double Hypod(double w, double h) => System.Math.Sqrt(w * w + h * h);

    /// <summary>Distance of <paramref name="p"/> from the infinite line through l1 and l2.</summary>
    public static double PointLineDist(Point l1, Point l2, Point p)
    {
      var dir = l2 - l1;
      if (dir.Length == 0)
        return (p - l1).Length;
      return System.Math.Abs(Vector.CrossProduct(dir, p - l1)) / dir.Length;
    }

    /// <summary>
    /// Intersection of the infinite lines a1a2 and b1b2: true with the crossing point, false for
    /// parallel lines (p = NilPoint), null for one and the same line (p = a1).
    /// </summary>
    public static bool? LineLineIntersection(Point a1, Point a2, Point b1, Point b2, out Point p)
    {
      return LineLineIntersection(a1, a2, b1, b2, out p, out _);
    }

    /// <summary>
    /// As above; <paramref name="linesIntersect"/> also tells whether the crossing point lies on
    /// both segments a1a2 and b1b2.
    /// </summary>
    public static bool? LineLineIntersection(Point a1, Point a2, Point b1, Point b2, out Point p, out bool linesIntersect)
    {
      Vector a = a2 - a1, b = b2 - b1, ab = b1 - a1;
      var denominator = Vector.CrossProduct(a, b);
      linesIntersect = false;
      if (denominator == 0)
      {
        var sameLine = Vector.CrossProduct(ab, a) == 0;
        p = sameLine ? a1 : NilPoint;
        return sameLine ? (bool?)null : false;
      }
      var t = Vector.CrossProduct(ab, b) / denominator;
      var u = Vector.CrossProduct(ab, a) / denominator;
      p = a1 + t * a;
      linesIntersect = t >= 0 && t <= 1 && u >= 0 && u <= 1;
      return true;
    }

    /// <summary>Hausdorff distance of the segments a1a2 and b1b2 (reached at an end point).</summary>
    public static double LineHausdorffDist(Point a1, Point a2, Point b1, Point b2)
    {
      return System.Math.Max(
        System.Math.Max(PointSegmentDist(b1, b2, a1), PointSegmentDist(b1, b2, a2)),
        System.Math.Max(PointSegmentDist(a1, a2, b1), PointSegmentDist(a1, a2, b2)));
    }

    private static double PointSegmentDist(Point s1, Point s2, Point p)
    {
      var dir = s2 - s1;
      var lengthSquared = dir.LengthSquared;
      var t = lengthSquared == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, (p - s1) * dir / lengthSquared));
      return (p - (s1 + t * dir)).Length;
    }
  }
}
