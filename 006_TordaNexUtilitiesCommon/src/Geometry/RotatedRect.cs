/*
 * A rectangle stored as an anchor corner, a unit direction, a width and a height. Corners B, C and
 * D are derived from these each time they are read. Scale, Inflate, Shift, Transform and Intersect
 * change the fields in place. Because the type is a struct, operator *, Shifted and RelativeTo
 * work on copies and leave the caller's value alone. Containment and overlap tests project points
 * onto the rectangle's own axes. XGeneralRect adds the same tests to plain Rect values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using TordaNex.Utilities.Common.Math;
using TordaNex.Utilities.Serialization.Binary;

namespace TordaNex.Utilities.Common.Geometry
{ 
  using Geometry = System.Windows.Media.Geometry;
  /// <summary>
  /// Rectangle that can be rotated arbitrary angle.
  /// </summary>
  [Serializable]
  public struct RotatedRect : IEquatable<RotatedRect>
  {
    #region contruction
    /// <summary>
    /// From a Rect, A is TopLeft and the direction is (1,0). The perpendicular (0,1) then points
    /// down, so D is BottomLeft and C is BottomRight. The empty Rect's negative width makes an
    /// empty rectangle.
    /// </summary>
    public RotatedRect(Rect rect)
    {
      m_anchor = rect.TopLeft;
      m_orientNorm = new Vector(1, 0);
      m_width = rect.Width;
      m_height = rect.Height;
    }

    /// <summary>
    /// A and B fix the top edge; the height extends along the perpendicular of A→B.
    /// </summary>
    public RotatedRect(Point a, Point b, double height)
    {
      m_anchor = a;
      m_orientNorm = b - a;
      m_width = m_orientNorm.Length;
      m_orientNorm.Normalize();
      m_height = height;
    }

    public static implicit operator RotatedRect(Rect r)
    {
      return new RotatedRect(r);
    }

    #endregion

    /// <summary>
    /// Zero is treated as positive so that a zero width or height can later grow to a positive
    /// size.
    /// </summary>
    private static int SafeSign(double v)
    {
      if (v != 0)
        return System.Math.Sign(v);
      return 1;
    }

    public double Width
    {
      get { return m_width; }
      set 
      {
        if (value < 0)
          throw new ArgumentOutOfRangeException("value");
        // The old sign is kept: if m_width is -1, setting 5 stores -5, so an empty rectangle stays
        // empty.
        m_width = value * SafeSign(m_width); 
      }
    }

    public double Height
    {
      // The stored height may be negative, but the getter always reports its magnitude.
      get { return System.Math.Abs(m_height); }
      set 
      {
        if (value < 0)
          throw new ArgumentOutOfRangeException("value");
        m_height = value * SafeSign(m_height);
      }
    }

    public static readonly RotatedRect Empty = new RotatedRect(Rect.Empty);

    #region private fields

    [Ser(1)]
    private Point m_anchor;

    /// <summary>
    /// Unit vector from A to B. Every corner, the angle and the axis tests are derived from it.
    /// </summary>
    [Ser(2)]
    private Vector m_orientNorm;

    [Ser(3)]
    private double m_height;

    /// <summary>
    /// A negative width is what IsEmpty checks.
    /// </summary>
    [Ser(4)]
    private double m_width;

    #endregion private fields

    #region property

    public Vector OrientPerpNormalized
    {
      // The direction rotated by 90°: (x,y) becomes (-y,x), so (1,0) becomes (0,1).
      get { return new Vector(-m_orientNorm.Y, m_orientNorm.X); }
    }

    public Vector OrientNormalized
    {
      get { return m_orientNorm; }
    }

    public Vector Orient
    {
      get { return OrientNormalized * m_width; }
    }

    public Vector OrientPerp
    {
      get { return OrientPerpNormalized * m_height; }
    }

    public Point A
    {
      get { return m_anchor; }
    }

    public Point B
    {
      get { return m_anchor + Orient; }
    }

    public Point C
    {
      // C is reached by adding both edge vectors to A, which makes it the corner opposite A.
      get { return m_anchor + Orient + OrientPerp; }
    }

    public Point D
    {
      get { return m_anchor + OrientPerp; }
    }

    public double RotationAngleDegree
    {
      // The direction's Atan2 angle converted to degrees; it is 0 for a rectangle built from a
      // Rect.
      get { return Math.XMath.RadToDeg(System.Math.Atan2(m_orientNorm.Y, m_orientNorm.X)); }
    }

    public Rect Bounds
    {
      get
      {
        if (IsEmpty)
          return Rect.Empty;
        return XRect.GetBoundingBox(A, new[] { B, C, D });
      }
    }

    public bool IsEmpty
    {
      get { return m_width < 0; }
    }

    #endregion property

    #region operator +-*

    /// <summary>
    /// The struct arrives by value, so only the returned copy is scaled.
    /// </summary>
    public static RotatedRect operator *(RotatedRect rect, double x)
    {
      rect.Scale(x, x);
      return rect;
    }

    public static RotatedRect operator *(double x, RotatedRect rect)
    {
      rect.Scale(x, x);
      return rect;
    }

    #endregion operator +-*


    #region methods and funcs, scaling

    /// <summary>
    /// Anchor coordinates are scaled as points, lengths by the magnitudes, and a negative factor
    /// flips that component of the direction. Example: Scale(2,-1) on anchor (3,4) with direction
    /// (1,0) gives anchor (6,-4), width doubled and direction (1,-0). A factor negative on one axis
    /// mirrors the rectangle, so the height changes side.
    /// </summary>
    public void Scale(double scaleX, double scaleY)
    {
      if (IsEmpty)
        return;

      m_anchor.X *= scaleX;
      m_anchor.Y *= scaleY;
      m_width *= System.Math.Abs(scaleX);
      m_height *= System.Math.Abs(scaleY) * SafeSign(scaleX * scaleY);
      m_orientNorm.X *= System.Math.Sign(scaleX);
      m_orientNorm.Y *= System.Math.Sign(scaleY);
    }

    #endregion methods and funcs, scaling

    #region contains

    public bool Contains(Point p)
    {
      if (IsEmpty)
        return false;

      // Line-Plane intersection, approximating our plane (rectangle) with linage with normal vector perpendicular to
      // rectangle plane
      Vector nS = p - Center;
      return System.Math.Abs(OrientNormalized * nS) <= System.Math.Abs(m_width / 2) &&
             System.Math.Abs(OrientPerpNormalized * nS) <= System.Math.Abs(m_height / 2);
    }

    /// <summary>
    /// X is contained inside of this Rect when X's coordinates are
    /// all contained within this Rect, including the edges.
    /// </summary>
    public bool Contains(RotatedRect r)
    {
      // Because the tested area is convex, having all four corners of r inside means all of r is
      // inside.
      return !IsEmpty && !r.IsEmpty && Contains(r.A) && Contains(r.B) && Contains(r.C) && Contains(r.D);
    }

    public bool Contains(Rect r)
    {
      return !IsEmpty && !r.IsEmpty && Contains(r.TopLeft) && Contains(r.TopRight) && Contains(r.BottomLeft) && Contains(r.BottomRight);
    }
    #endregion contains

    #region Intersects
    public bool IntersectsWith(RotatedRect r)
    {
      if (IsEmpty || r.IsEmpty)
        return false;

      // Overlap is reported when any corner of either rectangle lies inside the other, or when
      // their edges cross.
      return Contains( r.A ) || Contains( r.B ) || Contains( r.C ) || Contains( r.D ) ||
          r.Contains(A) || r.Contains(B) || r.Contains(C) || r.Contains(D) || EdgesCross(r.A, r.B, r.C, r.D);
    }

    public bool IntersectsWith(Rect r)
    {
      if (IsEmpty || r.IsEmpty)
        return false;

      return Contains(r.TopLeft) || Contains(r.TopRight) || Contains(r.BottomLeft) || Contains(r.BottomRight) ||
          r.Contains(A) || r.Contains(B) || r.Contains(C) || r.Contains(D) ||
          EdgesCross(r.TopLeft, r.TopRight, r.BottomRight, r.BottomLeft);
    }

    /// <summary>
    /// True when an edge of this rectangle crosses an edge of the quadrilateral with the given
    /// corners, in order.
    /// </summary>
    private bool EdgesCross(params Point[] corners)
    {
      var ownCorners = new[] { A, B, C, D };
      for (var i = 0; i < 4; i++)
      {
        for (var j = 0; j < 4; j++)
        {
          Point crossing;
          bool onBothEdges;
          if (MathGeomHelper.LineLineIntersection(ownCorners[i], ownCorners[(i + 1) % 4], corners[j], corners[(j + 1) % 4], out crossing, out onBothEdges) == true && onBothEdges)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Clips this rectangle to the area that is inside of both
    /// this rectangle and R.
    /// </summary>
    public void Intersect(Rect r)
    {
      // An empty or zero-sized rectangle stays unchanged. An empty or zero-sized r, or one apart
      // from this rectangle, leaves nothing; an r inside this rectangle is the intersection.
      if (IsEmpty || Width == 0 || Height == 0)
        return;
      if (r.IsEmpty || r.Width == 0 || r.Height == 0 || !IntersectsWith(r))
      {
        this = Empty;
        return;
      }
      if (Contains(r))
      {
        this = r;
        return;
      }

      // line-line intersection, for both rectangle represent lines
      var rectSegToClip = new List<List<Point>>();
      var rectSeg = new List<List<Point>>();
      rectSeg.Add(new List<Point>() { A, B });
      rectSeg.Add(new List<Point>() { B, C });
      rectSeg.Add(new List<Point>() { C, D });
      rectSeg.Add(new List<Point>() { D, A });

      // This is a second copy of the edges. Its endpoints get replaced by crossing points, while
      // rectSeg keeps the original corners for comparison.
      var clipedRectSeg = new List<List<Point>>();
      clipedRectSeg.Add(new List<Point>() { A, B });
      clipedRectSeg.Add(new List<Point>() { B, C });
      clipedRectSeg.Add(new List<Point>() { C, D });
      clipedRectSeg.Add(new List<Point>() { D, A });

      rectSegToClip.Add(new List<Point>() { r.TopLeft, r.TopRight });
      rectSegToClip.Add(new List<Point>() { r.TopRight, r.BottomRight });
      rectSegToClip.Add(new List<Point>() { r.BottomRight, r.BottomLeft });
      rectSegToClip.Add(new List<Point>() { r.BottomLeft, r.TopLeft });

      // correct anchor and width, first line
      for (var i = 0; i < rectSeg.Count; i++)
      {
        for (var j = 0; j < rectSegToClip.Count; j++)
        {
          Point intersectPoint;
          bool linesIntersect;
          var intersect = MathGeomHelper.LineLineIntersection(rectSeg[i][0], rectSeg[i][1], rectSegToClip[j][0], rectSegToClip[j][1], out intersectPoint, out linesIntersect);
          // Where an edge crosses an edge of r, the endpoint lying outside r moves to the crossing
          // point; when both lie outside, the nearer one does.
          if (intersect == true && linesIntersect)
          {
            var startIsNearer = (intersectPoint - rectSeg[i][0]).Length < (intersectPoint - rectSeg[i][1]).Length;
            if (!r.Contains(rectSeg[i][0]) && (startIsNearer || r.Contains(rectSeg[i][1])))
            {
              clipedRectSeg[i][0] = intersectPoint;
            }
            else if (!r.Contains(rectSeg[i][1]))
            {
              clipedRectSeg[i][1] = intersectPoint;
            }
          }
        }
      }

      
      // Each corner has two clipped candidates, one from each edge that meets there. The one
      // nearest the original corner is kept, but only if it has moved.
      var possiblePointA = SelectPointWithLowestNonZeroDistanceToReferencePoint(new List<Point> { clipedRectSeg[0][0], clipedRectSeg[3][1] }, rectSeg[0][0]); // A
      var possiblePointB = SelectPointWithLowestNonZeroDistanceToReferencePoint(new List<Point> { clipedRectSeg[0][1], clipedRectSeg[1][0] }, rectSeg[0][1]); // B
      var possiblePointC = SelectPointWithLowestNonZeroDistanceToReferencePoint(new List<Point> { clipedRectSeg[1][1], clipedRectSeg[2][0] }, rectSeg[1][1]); // C
      var possiblePointD = SelectPointWithLowestNonZeroDistanceToReferencePoint(new List<Point> { clipedRectSeg[2][1], clipedRectSeg[3][0] }, rectSeg[2][1]); // D

      var aClipVector = possiblePointA - rectSeg[0][0];
      var bClipVector = possiblePointB - rectSeg[0][1];
      var cClipVector = possiblePointC - rectSeg[1][1];
      var dClipVector = possiblePointD - rectSeg[2][1];

      // Each side moves by the longest clip, along the matching axis, of the two corners that
      // bound it: the side AD by A's and D's, AB by A's and B's, BC by B's and C's, CD by C's and
      // D's. A, B and D are then moved by the shifts of the two sides they lie on.
      var longestOrientedVector = GetLongestOrientedVector(aClipVector, dClipVector, OrientNormalized);
      var longestOrientedPerpVector = GetLongestOrientedVector(aClipVector, bClipVector, OrientPerpNormalized);
      var longestOrientedVector2 = GetLongestOrientedVector(bClipVector, cClipVector, OrientNormalized);
      var longestOrientedPerpVector2 = GetLongestOrientedVector(cClipVector, dClipVector, OrientPerpNormalized);

      m_anchor = possiblePointA = rectSeg[0][0] + longestOrientedVector + longestOrientedPerpVector;
      possiblePointB = rectSeg[0][1] + longestOrientedVector2 + longestOrientedPerpVector;
      possiblePointD = rectSeg[2][1] + longestOrientedVector + longestOrientedPerpVector2;

      // Width and height are rebuilt as distances from the new anchor; the height keeps its side,
      // and the direction is kept.
      m_width = (m_anchor - possiblePointB).Length;
      m_height = (possiblePointD - m_anchor).Length * SafeSign(m_height);
    }

    /// <summary>
    /// Takes each vector's component along the axis and returns, as a vector along the axis, the
    /// component of greater magnitude (a's when both are equal).
    /// </summary>
    private Vector GetLongestOrientedVector(Vector aVec, Vector bVec, Vector orientationNormalized)
    {
      var aLength = aVec * orientationNormalized;
      var bLength = bVec * orientationNormalized;

      return orientationNormalized * (System.Math.Abs(aLength) >= System.Math.Abs(bLength) ? aLength : bLength);
    }

    /// <summary>
    /// Zero distances are skipped, so a point that has not moved is never preferred. If every
    /// distance is zero, index 0 is returned.
    /// </summary>
    private Point SelectPointWithLowestNonZeroDistanceToReferencePoint(List<Point> points, Point referencePoint)
    {
      var lowestDistance = double.MaxValue;
      var selectedPointIndex = 0;
      for (var i = 0; i < points.Count; i++)
      {
        var distance = (points[i] - referencePoint).Length;
        if (distance != 0 && distance < lowestDistance)
        {
          lowestDistance = distance;
          selectedPointIndex = i;
        }
      }
      return points[selectedPointIndex];
    }

    #endregion Intersects

    #region inflate
    public void Inflate(double x)
    {
      Inflate(x, x);
    }

    /// <summary>
    /// Grows symmetrically about the centre: the anchor steps back by x along the direction and
    /// width gains 2x. Example: width 10 and Inflate(2) give width 14. Negative values shrink the
    /// rectangle.
    /// </summary>
    public void Inflate(double x, double y)
    {
      if (IsEmpty)
        return;

      if (x != 0)
      {
        m_anchor -= OrientNormalized * x;
        m_width += 2 * x;     
      }

      if (y != 0)
      {
        m_anchor -= OrientPerpNormalized * y;
        m_height += 2 * y;
      }
    }

    /// <summary>
    /// Only the top and left amounts move the anchor. Each axis grows by the sum of its two sides.
    /// </summary>
    public void Inflate(double left, double top, double right, double bottom)
    {
      if (IsEmpty)
        return;

      if (top != 0)
        m_anchor -= OrientPerpNormalized * top;
      m_height += top + bottom;

      if (left != 0)
        m_anchor -= OrientNormalized * left;
      m_width += left + right;
    }

    #endregion Inflate

    #region transformation

    /// <summary>
    /// The centre is the midpoint of the diagonal from A to C.
    /// </summary>
    public Point Center
    {
      get
      {
        var a = A;
        var c = C;
        return new Point((a.X + c.X) / 2, (a.Y + c.Y) / 2);
      }
      set
      {
        // Moves the anchor by the change in centre, so size and direction are kept.
        m_anchor += value - Center;
      }
    }

    /// <summary>
    /// An empty rectangle is not moved.
    /// </summary>
    public void Shift(double xOff, double yOff)
    {
      if (IsEmpty)
        return;

      m_anchor.X += xOff;
      m_anchor.Y += yOff;
    }

    public void Shift(Vector offset)
    {
      Shift(offset.X, offset.Y);
    }

    public void Transform(Transform t)
    {
      if (t != null)
        Transform(t.Value);
    }

    /// <summary>
    /// Maps A, B and D through the matrix. The result is always a rectangle: D is rebuilt along the
    /// perpendicular of the new A→B direction, and only the length from A to the mapped D becomes
    /// the height, on the side of AB where the mapped D lies.
    /// </summary>
    public void Transform(Matrix m)
    {
      if (IsEmpty || m.IsIdentity)
        return;

      var newRightCorner = m.Transform(B);
      var newDownCorner = m.Transform(D);
      m_anchor = m.Transform(m_anchor);
      m_orientNorm = (newRightCorner - m_anchor);
      m_width = m_orientNorm.Length;
      m_orientNorm.Normalize();
      m_height = (newDownCorner - m_anchor).Length * SafeSign((newDownCorner - m_anchor) * OrientPerpNormalized);
    }

    /// <summary>
    /// Shifts a copy of this struct and returns it, so the original keeps its position.
    /// </summary>
    public RotatedRect Shifted(double xOff, double yOff)
    {
      RotatedRect rr = this;
      rr.Shift(xOff, yOff);
      return rr;
    }

    public RotatedRect Shifted(Vector offset)
    {
      return Shifted(offset.X, offset.Y);
    }

    /// <summary>
    /// Shifts by -p, so p becomes the origin of the returned copy.
    /// </summary>
    public RotatedRect RelativeTo(Point p)
    {
      return Shifted(-p.X, -p.Y);
    }

    #endregion transformation

    #region APIs

    /// <summary>
    /// Indicates whether or not this instance is
    /// equal to a specified rectangle.
    /// </summary>
    public bool Equals(RotatedRect other)
    {
      // Exact comparison of all four stored fields. Rectangles that cover the same area but use a
      // different anchor or orientation are not equal.
      return other.m_anchor.Equals(m_anchor) &&
             other.m_orientNorm.Equals(m_orientNorm) &&
             other.m_height.Equals(m_height) &&
             other.m_width.Equals(m_width);
    }

    /// <summary>
    /// Converts the corners of this
    /// Rectangle to a System.String.
    /// </summary>
    public override string ToString()
    {
      // "Empty" is printed only when all fields equal those of Empty; otherwise the four corners
      // are formatted with the invariant culture.
      if (RotatedRect.Empty.Equals(this))
        return "Empty";
      else
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[A={0}, B={1}, C={2}, D={3}]", A, B, C, D);
    }

    public static bool Equals(RotatedRect rect1, RotatedRect rect2)
    {
      return rect1.Equals(rect2);
    }

    public static bool operator ==(RotatedRect x, RotatedRect y)
    {
      return x.Equals(y);
    }

    public static bool operator !=(RotatedRect x, RotatedRect y)
    {
      return !(x == y);
    }

    /// <summary>
    /// Only an exact RotatedRect matches; other types and null give false.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (obj.GetType() != typeof(RotatedRect)) return false;
      return Equals((RotatedRect)obj);
    }

    public override int GetHashCode()
    {
      // Combines the same four fields that Equals compares, so equal values give equal hashes;
      // unchecked lets the multiply wrap around.
      unchecked
      {
        var result = 0;
        result = (result * 397) ^ m_anchor.GetHashCode();
        result = (result * 397) ^ m_orientNorm.GetHashCode();
        result = (result * 397) ^ m_height.GetHashCode();
        result = (result * 397) ^ m_width.GetHashCode();
        return result;
      }
    }

    public Geometry AsGeometry()
    {
      if (IsEmpty)
        return null;

      // An axis-aligned rectangle at A with the absolute Width and Height, on the side of a
      // negative height above A, rotated about A by the stored angle. An empty rectangle gives
      // null.
      return new RectangleGeometry(new Rect(new Point(A.X, A.Y + System.Math.Min(0, m_height)), new Size(Width, Height)), 0, 0, new RotateTransform(RotationAngleDegree, this.m_anchor.X, this.m_anchor.Y));
    }

    #endregion APIs

  }

  public static class XGeneralRect
  {
    /// <summary>
    /// A Rect contains the rotated rectangle when it holds all four of its corners, including
    /// corners that lie on the edges.
    /// </summary>
    public static bool Contains(this Rect r, RotatedRect gr)
    {
      return (!r.IsEmpty) && (!gr.IsEmpty) && r.Contains(gr.A) && r.Contains(gr.B) && r.Contains(gr.C) && r.Contains(gr.D);
    }

    public static bool IntersectsWith(this Rect r, RotatedRect gr)
    {
      return gr.IntersectsWith(r);
    }
  }
}
