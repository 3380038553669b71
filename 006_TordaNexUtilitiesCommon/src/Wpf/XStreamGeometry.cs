using System.Windows;
using System.Windows.Media;

namespace TordaNex.Utilities.Common.Wpf
{
    /// <summary>
    /// Contains useful extension methods on <see cref="StreamGeometry"/>, <see cref="PathGeometry"/> and <see cref="StreamGeometryContext"/> types.
    /// </summary>
    public static class XStreamGeometry
    {
        /// <summary>
        /// Draws a rectangle using the <paramref name="ctx"/> given.
        /// </summary>
        /// <param name="ctx">The context to draw on.</param>
        /// <param name="r">The rectangle to draw.</param>
        /// <param name="isFilled">Whether the figure should be filled.</param>
        /// <param name="isStroked">Whether the rectangle segments should be stroked.</param>
        public static void DrawRect(this StreamGeometryContext ctx, Rect r, bool isFilled, bool isStroked)
        {
            // Rect.Empty has infinite coordinates, so it is skipped instead of starting a figure
            // from it.
            if (r.IsEmpty)
                return;

            // The figure is closed here, so only three PolyLine points are needed and the last
            // edge back to the top-left is implied.
            ctx.BeginFigure(r.TopLeft, isFilled, true);
            ctx.PolyLineTo(new[] { r.TopRight, r.BottomRight, r.BottomLeft }, isStroked, false);
        }

        /// <summary>
        /// Draws a circle using the <paramref name="ctx"/> given.
        /// </summary>
        /// <param name="ctx">The context to draw on.</param>
        /// <param name="c">The circles center.</param>
        /// <param name="r">The radius of the circle.</param>
        /// <param name="isFilled">Whether the figure should be filled.</param>
        /// <param name="isStroked">Whether the circle segments should be stroked.</param>
        public static void DrawCircle(this StreamGeometryContext ctx, Point c, double r, bool isFilled, bool isStroked)
        {
            // The circle comes from the first figure of the flattened ellipse; its segments are
            // changed on this new copy before it is replayed.
            var figure = PathGeometry.CreateFromGeometry(new EllipseGeometry(c, r, r)).Figures[0];
            figure.IsFilled = isFilled;
            foreach (var segment in figure.Segments)
                segment.IsStroked = isStroked;
            ctx.DrawFigure(figure);
        }

        /// <summary>
        /// Draws a <see cref="PathFigure"/> using the <paramref name="ctx"/> given.
        /// </summary>
        /// <param name="ctx">The context to draw on.</param>
        /// <param name="figure">The path figure to draw.</param>
        public static void DrawFigure(this StreamGeometryContext ctx, PathFigure figure)
        {
            // Each figure starts a new figure in the context, so the shapes that follow do not
            // connect to earlier ones.
            ctx.BeginFigure(figure.StartPoint, figure.IsFilled, figure.IsClosed);
            foreach (var segment in figure.Segments)
            {
                // Segment types not listed here are skipped without any error.
                switch (segment)
                {
                    case LineSegment ls:
                        ctx.LineTo(ls.Point, ls.IsStroked, ls.IsSmoothJoin);
                        break;
                    case BezierSegment bs:
                        ctx.BezierTo(bs.Point1, bs.Point2, bs.Point3, bs.IsStroked, bs.IsSmoothJoin);
                        break;
                    case QuadraticBezierSegment qbs:
                        ctx.QuadraticBezierTo(qbs.Point1, qbs.Point2, qbs.IsStroked, qbs.IsSmoothJoin);
                        break;
                    case PolyLineSegment pls:
                        ctx.PolyLineTo(pls.Points, pls.IsStroked, pls.IsSmoothJoin);
                        break;
                    case PolyBezierSegment pbs:
                        ctx.PolyBezierTo(pbs.Points, pbs.IsStroked, pbs.IsSmoothJoin);
                        break;
                    case PolyQuadraticBezierSegment pqbs:
                        ctx.PolyQuadraticBezierTo(pqbs.Points, pqbs.IsStroked, pqbs.IsSmoothJoin);
                        break;
                    case ArcSegment arcs:
                        ctx.ArcTo(arcs.Point, arcs.Size, arcs.RotationAngle, arcs.IsLargeArc, arcs.SweepDirection, arcs.IsStroked, arcs.IsSmoothJoin);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a <see cref="PathGeometry"/> using the <paramref name="ctx"/> given.
        /// </summary>
        /// <param name="ctx">The context to draw on.</param>
        /// <param name="path">The path geometry to draw.</param>
        public static void DrawPath(this StreamGeometryContext ctx, PathGeometry path)
        {
            foreach (var figure in path.Figures)
                ctx.DrawFigure(figure);
        }

        /// <summary>
        /// Converts the given <see cref="PathGeometry"/> into frozen <see cref="StreamGeometry"/>.
        /// </summary>
        public static StreamGeometry ToStreamGeometry(this PathGeometry path)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (var ctx = streamGeometry.Open())
                ctx.DrawPath(path);
            // The geometry is frozen only after the context is disposed, because Open fails on a
            // frozen StreamGeometry.
            streamGeometry.Freeze();
            return streamGeometry;
        }
    }
}
