/*
 * Samples an ellipse through a projective mapping and turns the samples into WPF outline shapes.
 * Map sends a point (u,v) to (x,y) using the eight stored coefficients. CreatePathFigure and
 * CreateEllipseGeometry both walk (u,v) around a circle of radius √2 and map each sample.
 * CreateGeometry, the ring overload and CreatePath are built on CreatePathFigure.
 * CheckVanishingPoints is static and uses no coefficients: it tests four points against a ready
 * ellipse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TordaNex.Utilities.Common.Geometry
{
  using Geometry = System.Windows.Media.Geometry;
  public class EllipseMapping
  {
    /// <summary>
    /// Coefficients of the map: the a terms build x, the b terms build y and the c terms scale the
    /// shared denominator. With the parameterless constructor all eight are zero, so Map returns
    /// (0,0) for every input.
    /// </summary>
    private readonly double m_a0;
    private readonly double m_au;
    private readonly double m_av;
    private readonly double m_b0;
    private readonly double m_bu;
    private readonly double m_bv;
    private readonly double m_cu;
    private readonly double m_cv;

    public EllipseMapping()
    {
    }

    public EllipseMapping(double a0, double au, double av, double b0, double bu, double bv, double cu, double cv)
    {
      m_a0 = a0;
      m_au = au;
      m_av = av;
      m_b0 = b0;
      m_bu = bu;
      m_bv = bv;
      m_cu = cu;
      m_cv = cv;
    }

    private Point Map(double u, double v)
    {
      // The mapping is projective: both coordinates share one denominator. For example, cu=0.5 and
      // u=2 give a denominator of 2, which halves x and y.
      var denominator = 1.0 + m_cu * u + m_cv * v;
      // A denominator at or below this threshold would send the point toward infinity, so Map
      // returns MathGeomHelper.NilPoint instead of dividing.
      if (System.Math.Abs(denominator) <= 4.94e-321)
        return MathGeomHelper.NilPoint;
      var x = (m_a0 + m_au * u + m_av * v) / denominator;
      var y = (m_b0 + m_bu * u + m_bv * v) / denominator;
      return new Point(x, y);
    }

    public PathFigure CreatePathFigure(int samplePoints)
    { 
      if (samplePoints < 2)
        return null;
      var points = new List<Point>(samplePoints);
      // Samples lie on a circle of radius √2 in (u,v). With samplePoints=4 they are (√2,0),
      // (0,√2), (-√2,0) and (0,-√2).
      var scaleForNonNormalized = System.Math.Sqrt(2); // could be important for very acute angles producing extremely exaggerated ellipses
      Point startPoint = MathGeomHelper.NilPoint;
      for (int i = 0; i < samplePoints; i++)
      {
        var angle = (2 * System.Math.PI) / samplePoints * i;
        var sin = System.Math.Sin(angle);
        var cos = System.Math.Cos(angle) * scaleForNonNormalized;
        var sinNormalized = sin * scaleForNonNormalized;
        // The first sample becomes the figure's start point and the rest fill the polyline, so the
        // list ends up holding samplePoints-1 points.
        if (i == 0)
          startPoint = Map(cos, sinNormalized);
        else
          points.Add(Map(cos, sinNormalized));
      }
      // The segment is created with isStroked false, and the figure's closed flag joins the last
      // sample back to the start.
      var segment = new PolyLineSegment(points, false);
      var figure = new PathFigure(startPoint, new[] { segment }, true);
      return figure;
    }

    public EllipseGeometry CreateEllipseGeometry(int samplePoints)
    {
      if (samplePoints < 2)
        return null;

      var points = new List<Point>(samplePoints);
      var scaleForNonNormalized = System.Math.Sqrt(2); // could be important for very acute angles producing extremely exaggerated ellipses
      Rect boundingBox = new Rect();
      for (int i = 0; i < samplePoints; i++)
      {
        var angle = (2 * System.Math.PI) / samplePoints * i;
        var sin = System.Math.Sin(angle);
        var cos = System.Math.Cos(angle) * scaleForNonNormalized;
        var sinNormalized = sin * scaleForNonNormalized;

        var p = Map(cos, sinNormalized);
        // If any sample lands on NilPoint, no ellipse is fitted and the method returns null.
        if (p == MathGeomHelper.NilPoint)
          return null;
        // The box starts as the zero-size rectangle at the first sample and grows with each later
        // one.
        if (i == 0)
          boundingBox = new Rect(p.X, p.Y, 0, 0);
        else
          boundingBox.Union(p);
        points.Add(p);
      }

      // The centre is taken as the midpoint of the samples' bounding box, not as their average.
      var centre = boundingBox.TopLeft + (boundingBox.BottomRight - boundingBox.TopLeft) * 0.5;

      // find longest radius
      var maxRadius = -1d;
      int xIndex = 0;
      // The farthest sample from the centre, compared by squared length, sets the direction and
      // length of the X radius.
      for (int i = 0; i < samplePoints; i++)
      {
        var r = (points[i] - centre).LengthSquared;
        if (r > maxRadius)
        {
          xIndex = i;
          maxRadius = r;
        }
      }

      var dirVector = points[xIndex] - centre;

      var radiusX = dirVector.Length;

      // RadiusY is the largest value PointLineDist returns for the centre, the farthest sample and
      // each sample in turn.
      var radiusY = points.Aggregate(0d, (current, point) => System.Math.Max(MathGeomHelper.PointLineDist(centre, points[xIndex], point), current));

      // Atan2 radians are turned into degrees. A direction of (0,1) gives π/2, which becomes 90°,
      // so the geometry's X axis lines up with the farthest sample.
      var transform = new RotateTransform((System.Math.Atan2(dirVector.Y, dirVector.X) / (System.Math.PI * 2)) * 360, centre.X, centre.Y);
      return new EllipseGeometry(centre, radiusX, radiusY) { Transform = transform };
    }

    /// <summary>
    /// Pairs the four points into three pairs of lines (ab with cd, ac with bd, ad with bc). It
    /// counts how many of their intersections fall inside the ellipse's fill. Pairings that report
    /// no intersection count for nothing.
    /// </summary>
    public static bool CheckVanishingPoints(EllipseGeometry geom, Point a, Point b, Point c, Point d)
    {
      Point p; // intersection point
      int inBetween = 0;

      // first combination
      if (MathGeomHelper.LineLineIntersection(a, b, c, d, out p) != false)
      {
        if (geom.FillContains(p))
          ++inBetween;
      }

      // second combination
      if (MathGeomHelper.LineLineIntersection(a, c, b, d, out p) != false)
      {
        if (geom.FillContains(p))
          ++inBetween;
      }

      // third combination
      if (MathGeomHelper.LineLineIntersection(a, d, b, c, out p) != false)
      {
        if (geom.FillContains(p))
          ++inBetween;
      }

      // True only when exactly one of the three intersections lies inside. Zero, two or three
      // inside all return false.
      return inBetween == 1;
    }



    public PathGeometry CreateGeometry(int samplePoints)
    {
      var pathFigure = CreatePathFigure(samplePoints);
      var pathGeometry = new PathGeometry(new[] { pathFigure });
      return pathGeometry;
    }

    /// <summary>
    /// Builds a ring. A copy of the outline is scaled by (size - 2·thickness)/size on each axis,
    /// offset by thickness, and excluded from the full outline.
    /// </summary>
    public Geometry CreateGeometry(int samplePoints, double thickness)
    {
      var pathFigure = CreatePathFigure(samplePoints);
      var pathGeometry = new PathGeometry(new[] { pathFigure });
      var geometry = new PathGeometry(new[] { pathFigure });
      var bounds = geometry.Bounds;
      // Example: a bounds width of 100 and a thickness of 5 give scaleX = 90/100 = 0.9.
      var scaleX = (bounds.Width - 2 * thickness) / bounds.Width;
      var scaleY = (bounds.Height - 2 * thickness) / bounds.Height;
      var offsetX = thickness;
      var offsetY = thickness;

      var transform = new MatrixTransform(scaleX, 0, 0, scaleY, offsetX, offsetY);
      geometry.Transform = transform;
      var combined = new CombinedGeometry(GeometryCombineMode.Exclude, pathGeometry, geometry);
      return combined;
    }

    /// <summary>
    /// Wraps the filled outline from CreateGeometry in a WPF Path shape; nothing is set on the
    /// shape except Data.
    /// </summary>
    public Path CreatePath(int samplePoints)
    {
      var geometry = CreateGeometry(samplePoints);
      var path = new Path { Data = geometry };
      return path;
    }

  }
}
