/*
 * Tests the geometry helpers on WPF Rect and Point values: rounding and widening rect edges,
 * union, distance, moving by a corner, line intersection with its three outcomes, and RotatedRect
 * clipping, overlap, containment and scaling. Intersect changes a RotatedRect in place, so Clipped
 * builds a fresh square for each case.
 */
using System.Windows;
using TordaNex.Utilities.Common.Geometry;
using Xunit;

namespace TordaNex.Tests.Common
{
    public class GeometryTests
    {
        [Fact]
        public void RectArithmeticRoundsUnionsAndMeasuresDistance()
        {
            // The edges are rounded, not the size. Left 1.4 goes to 1 and top 2.4 goes to 2, while
            // right and bottom, both 3.6, go to 4. That gives width 3 and height 2.
            Assert.Equal(new Rect(1, 2, 3, 2), new Rect(1.4, 2.4, 2.2, 1.2).AsRounded());
            Assert.Equal(new Rect(0, 0, 10, 8), new Rect(0, 0, 2, 2).UnionTo(new Rect(5, 5, 5, 3)));
            // Two unit squares 3 apart: the nearest facing edges are 3 apart.
            Assert.Equal(3, new Rect(0, 0, 1, 1).HausdorffDist(new Rect(4, 0, 1, 1)), 9);
            Assert.Equal(0, new Rect(0, 0, 2, 2).HausdorffDist(new Rect(1, 1, 2, 2)));
            // The rect grows outward. Left -1.5 and top -2.5 floor to -2 and -3, and right and
            // bottom, both 0.7, go up to 1. That gives width 3 and height 4.
            Assert.Equal(new Rect(-2, -3, 3, 4), new Rect(-1.5, -2.5, 2.2, 3.2).CeilingRect());
        }

        [Fact]
        public void MovingARectAtACornerKeepsItsSize()
        {
            Assert.Equal(new Rect(5, 5, 2, 3), new Rect(0, 0, 2, 3).AsMovedAtTopLeft(new Point(5, 5)));
            // The bottom-right corner lands on (5, 5), so the top-left becomes (3, 2).
            Assert.Equal(new Rect(3, 2, 2, 3), new Rect(0, 0, 2, 3).AsMovedAtBottomRight(new Point(5, 5)));
        }

        [Fact]
        public void LineIntersectionTellsCrossingParallelAndSegmentHits()
        {
            Assert.True(MathGeomHelper.LineLineIntersection(new Point(0, 0), new Point(2, 2), new Point(0, 2), new Point(2, 0), out var p, out var onSegments));
            Assert.Equal(new Point(1, 1), p);
            Assert.True(onSegments);

            // The lines cross at (5, 0), past the first segment's end at x = 1, so the call
            // returns true with onSegments false.
            Assert.True(MathGeomHelper.LineLineIntersection(new Point(0, 0), new Point(1, 0), new Point(5, -1), new Point(5, 1), out p, out onSegments));
            Assert.Equal(new Point(5, 0), p);
            Assert.False(onSegments);

            // The result is nullable: distinct parallel lines give false and NilPoint, and lines
            // on the same line give null.
            Assert.False(MathGeomHelper.LineLineIntersection(new Point(0, 0), new Point(1, 0), new Point(0, 1), new Point(1, 1), out p));
            Assert.Equal(MathGeomHelper.NilPoint, p);
            Assert.Null(MathGeomHelper.LineLineIntersection(new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(3, 0), out p));
        }

        [Fact]
        public void RotatedRectIsClippedToTheRectItOverlaps()
        {
            var rect = new RotatedRect(new Rect(0, 0, 10, 10));

            // The clip covers x 5 to 15, so the right half stays: A moves to (5, 0), with width 5
            // and height 10.
            rect.Intersect(new Rect(5, -5, 10, 20));

            Assert.Equal(new Point(5, 0), rect.A);
            Assert.Equal(5, rect.Width, 9);
            Assert.Equal(10, rect.Height, 9);
            Assert.True(rect.IntersectsWith(new Rect(9, 9, 5, 5)));
            Assert.False(rect.Contains(new Point(4, 5)));
        }

        [Fact]
        public void RotatedRectIntersectGivesTheOverlapTheInnerRectOrNothing()
        {
            Assert.Equal(new Rect(5, 5, 5, 5), Clipped(new Rect(5, 5, 10, 10)));
            Assert.Equal(new Rect(2, 0, 6, 10), Clipped(new Rect(2, -2, 6, 20)));
            Assert.Equal(new Rect(2, 2, 3, 3), Clipped(new Rect(2, 2, 3, 3)));
            Assert.True(Clipped(new Rect(20, 20, 3, 3)).IsEmpty);
            Assert.True(Clipped(Rect.Empty).IsEmpty);
        }

        private static Rect Clipped(Rect r)
        {
            var rect = new RotatedRect(new Rect(0, 0, 10, 10));
            rect.Intersect(r);
            return rect.Bounds;
        }

        [Fact]
        public void RotatedRectsCrossEmptyAndMirror()
        {
            Assert.True(RotatedRect.Empty.IsEmpty);

            var bar = new RotatedRect(new Rect(0, 4, 10, 2));
            // The bars form a cross with no corner of one inside the other, so this passes only if
            // edge crossings are found.
            Assert.True(bar.IntersectsWith(new Rect(4, 0, 2, 10)));
            Assert.True(bar.IntersectsWith(new RotatedRect(new Rect(4, 0, 2, 10))));

            var mirrored = new RotatedRect(new Rect(3, 4, 10, 5));
            // The expected D (6, -9) is the corner (3, 9) with x doubled and y negated.
            mirrored.Scale(2, -1);
            Assert.Equal(new Point(6, -9), mirrored.D);
        }
    }
}
