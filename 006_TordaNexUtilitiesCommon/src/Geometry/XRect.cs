namespace TordaNex.Utilities.Common.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using TordaNex.Utilities.Common.Collections;
    using TordaNex.Utilities.Common.Math;

    public static class XRect
    {
        #region Public Methods
        /// <summary>
        /// calculates the bounding box between a set of rects
        /// </summary>
        /// <param name="rects">set of rects to calculate the bounding box from</param>
        /// <returns>bounding box encapsulating all input rect sets</returns>
        public static Rect GetBoundingBox(this IEnumerable<Rect> rects)
        {
            double minLeft = double.MaxValue;
            double minTop = double.MaxValue;
            double maxRight = double.MinValue;
            double maxBottom = double.MinValue;

            bool foundSome = false;
            foreach (Rect rect in rects)
            {
                // One Empty element makes the whole result Empty, even when other elements are
                // valid. The initial MaxValue/MinValue bounds are always replaced once any rect is
                // seen.
                if (rect == Rect.Empty)
                {
                    return Rect.Empty;
                }

                minLeft = Math.Min(minLeft, rect.Left);
                minTop = Math.Min(minTop, rect.Top);
                maxRight = Math.Max(maxRight, rect.Right);
                maxBottom = Math.Max(maxBottom, rect.Bottom);
                foundSome = true;
            }

            // An empty sequence would otherwise build a rect from MaxValue and MinValue bounds.
            if (!foundSome)
            {
                return Rect.Empty;
            }

            return new Rect(
                x: minLeft,
                y: minTop,
                width: maxRight - minLeft,
                height: maxBottom - minTop);
        }

        /// <summary>
        /// moves initial rect towards other input rects creating the union (bounding box) of the input rects
        /// </summary>
        /// <param name="r">initial rect</param>
        /// <param name="rects">set of rects to embrace</param>
        /// <returns>bounding box encapsulating all input rects</returns>
        public static Rect UnionTo(this Rect r, params Rect[] rects)
        {
            return UnionTo(r, (IEnumerable<Rect>)rects);
        }

        /// <summary>
        /// moves initial rect towards other input rects creating the union (bounding box) of the input rects
        /// </summary>
        /// <param name="r">initial rect</param>
        /// <param name="rects">set of rects to embrace</param>
        /// <returns>bounding box encapsulating all input rects</returns>
        public static Rect UnionTo(this Rect r, IEnumerable<Rect> rects)
        {
            // A null list returns r unchanged. r itself is not checked for Empty, and its infinite
            // edges would spread into the result.
            if (rects == null)
            {
                return r;
            }

            double minLeft = r.Left;
            double minTop = r.Top;
            double maxRight = r.Right;
            double maxBottom = r.Bottom;

            foreach (Rect rect in rects)
            {
                // Any Empty element forces Empty, the same rule as GetBoundingBox.
                if (rect == Rect.Empty)
                {
                    return Rect.Empty;
                }

                minLeft = Math.Min(minLeft, rect.Left);
                minTop = Math.Min(minTop, rect.Top);
                maxRight = Math.Max(maxRight, rect.Right);
                maxBottom = Math.Max(maxBottom, rect.Bottom);
            }

            return new Rect(
                x: minLeft,
                y: minTop,
                width: maxRight - minLeft,
                height: maxBottom - minTop);
        }

        /// <summary>
        /// moves initial rect towards other input rects creating the union (bounding box) of the input rects
        /// </summary>
        /// <param name="r">initial rect</param>
        /// <param name="rects">set of rects to embrace</param>
        /// <returns>bounding box encapsulating all input rects</returns>
        public static Rect UnionTo(this Rect r, params Int32Rect[] rects)
        {
            return UnionTo(r, (IEnumerable<Int32Rect>)rects);
        }

        /// <summary>
        /// moves initial rect towards other input rects creating the union (bounding box) of the input rects
        /// </summary>
        /// <param name="r">initial rect</param>
        /// <param name="rects">set of rects to embrace</param>
        /// <returns>bounding box encapsulating all input rects</returns>
        public static Rect UnionTo(this Rect r, IEnumerable<Int32Rect> rects)
        {
            if (rects == null)
            {
                return r;
            }

            double minLeft = r.Left;
            double minTop = r.Top;
            double maxRight = r.Right;
            double maxBottom = r.Bottom;

            foreach (Int32Rect rect in rects)
            {
                // The Invalid marker plays the part that Rect.Empty plays for double rects, and
                // forces an Empty result.
                if (rect == XInt32Rect.Invalid)
                {
                    return Rect.Empty;
                }

                minLeft = Math.Min(minLeft, rect.X);
                minTop = Math.Min(minTop, rect.Y);
                // Right and bottom are summed in double, so X + Width cannot overflow int here.
                maxRight = Math.Max(maxRight, rect.X + rect.Width);
                maxBottom = Math.Max(maxBottom, rect.Y + rect.Height);
            }

            return new Rect(
                x: minLeft,
                y: minTop,
                width: maxRight - minLeft,
                height: maxBottom - minTop);
        }

        /// <summary>
        /// calculates the bounding box between a set of rects (2D array)
        /// </summary>
        /// <param name="rects2D">2D set of rects to calculate the bounding box from</param>
        /// <returns>bounding box rect</returns>
        public static Rect GetBoundingBox(this Rect[,] rects2D)
        {
            return rects2D.EnumerableFrom().GetBoundingBox();
        }

        /// <summary>
        /// calculates the bounding box between a set of rects
        /// </summary>
        /// <param name="rects">rects to calculate the bounding box from</param>
        /// <returns>bounding box encapsulating all input rects</returns>
        public static Rect GetBoundingBox(this IEnumerable<Rect?> rects)
        {
            if (rects == null)
            {
                return Rect.Empty;
            }

            double minLeft = double.MaxValue;
            double minTop = double.MaxValue;
            double maxRight = double.MinValue;
            double maxBottom = double.MinValue;

            bool foundSome = false;
            foreach (Rect? rectN in rects)
            {
                // Null entries are skipped, so an all-null sequence returns Empty through the
                // foundSome check below. A non-null Empty entry still makes the whole result
                // Empty.
                if (rectN.HasValue)
                {
                    Rect rect = rectN.Value;
                    if (rect == Rect.Empty)
                    {
                        return Rect.Empty;
                    }

                    minLeft = Math.Min(minLeft, rect.Left);
                    minTop = Math.Min(minTop, rect.Top);
                    maxRight = Math.Max(maxRight, rect.Right);
                    maxBottom = Math.Max(maxBottom, rect.Bottom);
                    foundSome = true;
                }
            }

            if (!foundSome)
            {
                return Rect.Empty;
            }

            return new Rect(
                x: minLeft,
                y: minTop,
                width: maxRight - minLeft,
                height: maxBottom - minTop);
        }

        /// <summary>
        /// calculates the bounding box between a set of rects (2D array)
        /// </summary>
        /// <param name="rects2D">2D set of rects to calculate the bounding box from</param>
        /// <returns>bounding box rect</returns>
        public static Rect GetBoundingBox(this Rect?[,] rects2D)
        {
            // Null bounds are forwarded to EnumerableFrom unchanged.
            return GetBoundingBox(rects2D, i1: null, i2: null);
        }

        /// <summary>
        /// calculates the bounding box between a set of rects
        /// </summary>
        /// <param name="rects2D">rects to calculate the bounding box from</param>
        /// <returns>bounding box encapsulating all input rects</returns>
        public static Rect GetBoundingBox(this Rect?[,] rects2D, int? i1, int? i2)
        {
            return rects2D.EnumerableFrom(i1, i2).GetBoundingBox();
        }

        /// <summary>
        /// top left corner (alias for 'rect.TopLeft')
        /// </summary>
        public static Point Beg(this Rect me)
        {
            return me.TopLeft;
        }

        /// <summary>
        /// bottom right corner (alias for 'rect.BottomRight')
        /// </summary>
        public static Point End(this Rect me)
        {
            return me.BottomRight;
        }

        /// <summary>
        /// Length features a singular dimension of the data: the geometric mean of width and height,
        /// or the other dimension if one of them is zero.
        /// </summary>
        public static double Length(this Rect me)
        {
            // Example: a 4x9 rect gives sqrt(36) = 6. A zero height gives the width, and a zero
            // width gives the height, so a line rect has its length as its only dimension.
            if (me.Height != 0)
            {
                return me.Width != 0 ? Math.Sqrt(me.Width * me.Height) : me.Height;
            }

            return me.Width;
        }

        /// <summary>
        /// puts this rect as vertical line positioned at its left edge
        /// </summary>
        public static Rect AsVerLine(this Rect me)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(me.X, me.Y, 0, me.Height);
        }

        /// <summary>
        /// puts this rect as horizontal line positioned at its top edge
        /// </summary>
        public static Rect AsHorLine(this Rect me)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(me.X, me.Y, me.Width, 0);
        }

        /// <summary>
        /// returns the center of this rect
        /// </summary>
        public static Point Center(this Rect me)
        {
            return new Point(me.CenterX(), me.CenterY());
        }

        /// <summary>
        /// returns the center x
        /// </summary>
        public static double CenterX(this Rect me)
        {
            return (me.Left + me.Right) / 2;
        }

        /// <summary>
        /// returns the center y
        /// </summary>
        public static double CenterY(this Rect me)
        {
            return (me.Top + me.Bottom) / 2;
        }

        /// <summary>
        /// returns rect radius vector (Width / 2, Height / 2)
        /// </summary>
        public static Vector Radius(this Rect me)
        {
            // Example: size 10x6 gives (5,3). Half the size is measured from the center, so
            // Center() ± Radius() rebuilds the rect.
            return (Vector)me.Size * 0.5;
        }

        /// <summary>
        /// returns the radius X
        /// </summary>
        public static double RadiusX(this Rect me)
        {
            return me.Radius().X;
        }

        /// <summary>
        /// returns the radius Y
        /// </summary>
        public static double RadiusY(this Rect me)
        {
            return me.Radius().Y;
        }

        /// <summary>
        /// Get left mid point
        /// </summary>
        public static Point CenterLeft(this Rect me)
        {
            return new Point(me.Left, me.CenterY());
        }

        /// <summary>
        /// Get right mid point
        /// </summary>
        public static Point CenterRight(this Rect me)
        {
            return new Point(me.Right, me.CenterY());
        }

        /// <summary>
        /// Get top mid point
        /// </summary>
        public static Point CenterTop(this Rect me)
        {
            return new Point(me.CenterX(), me.Top);
        }

        /// <summary>
        /// Get bottom mid point
        /// </summary>
        public static Point CenterBottom(this Rect me)
        {
            return new Point(me.CenterX(), me.Bottom);
        }

        /// <summary>
        /// sets new rect center (X and Y) - doesn't change rect size
        /// </summary>
        public static Rect WithCenterSet(this Rect me, Point center)
        {
            // Example: a 10x6 rect centered at (20,20) gets its top-left at (15,17).
            return me == Rect.Empty ? Rect.Empty : new Rect(center - (Vector)me.Size / 2, me.Size);
        }

        /// <summary>
        /// scale the rectangle relative to center. 
        /// If scale &lt; 1 -> rectangle will shrink, if scale &gt; 1 -> rectangle will grow relative to center.
        /// This method ensures scaling without drift of rectangle center.
        /// </summary>
        public static Rect ScaleRelCenter(this Rect me, double scale)
        {
            return ScaleRelCenter(me, scale, scale);
        }

        /// <summary>
        /// scale the rectangle relative to center. 
        /// If scaleX &lt; 1 -> rectangle will shrink, if scaleX &gt; 1 -> rectangle will grow relative to center.
        /// This method ensures scaling without drift of rectangle center.
        /// </summary>
        public static Rect ScaleRelCenter(this Rect me, double scaleX, double scaleY)
        {
            if (me == Rect.Empty)
            {
                return me;
            }

            double newWidth = me.Width * scaleX;
            double newHeight = me.Height * scaleY;

            // Example: width 10 scaled by 2 gives width 20, and X moves left by 5, so the center
            // stays fixed. A negative scale makes the Width negative, and the constructor does not
            // accept that.
            return new Rect(
                x: me.X - ((newWidth - me.Width) / 2),
                y: me.Y - ((newHeight - me.Height) / 2),
                width: newWidth,
                height: newHeight);
        }

        /// <summary>
        /// Move rectangle by vector
        /// </summary>
        /// <param name="me"></param>
        /// <param name="vector">vector to move</param>
        /// <returns></returns>
        public static Rect AsMovedBy(this Rect me, Vector vector)
        {
            // No Empty check, unlike the AsMovedBy* overloads below.
            return new Rect(
                location: me.TopLeft + vector,
                size: me.Size);
        }

        /// <summary>
        ///  set new left coordinate by moving rect
        /// </summary>
        public static Rect AsMovedAtLeft(this Rect me, double value)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(new Point(value, me.Top), me.Size);
        }

        /// <summary>
        /// set new top coordinate by moving rect
        /// </summary>
        public static Rect AsMovedAtTop(this Rect me, double value)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(new Point(me.Left, value), me.Size);
        }

        /// <summary>
        /// set new right coordinate by moving rect
        /// </summary>
        public static Rect AsMovedAtRight(this Rect me, double value)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(new Point(value - me.Width, me.Top), me.Size);
        }

        /// <summary>
        /// set new bottom coordinate by moving rect
        /// </summary>
        public static Rect AsMovedAtBottom(this Rect me, double value)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(new Point(me.Left, value - me.Height), me.Size);
        }

        /// <summary>
        /// set new topLeft by moving rect
        /// </summary>
        public static Rect AsMovedAtTopLeft(this Rect me, Point valuePt)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(valuePt, me.Size);
        }

        /// <summary>
        /// set new bottomRight by moving rect
        /// </summary>
        public static Rect AsMovedAtBottomRight(this Rect me, Point valuePt)
        {
            return me == Rect.Empty ? Rect.Empty : new Rect(new Point(valuePt.X - me.Width, valuePt.Y - me.Height), me.Size);
        }

        /// <summary>
        /// change X offset but leave rect width untouched
        /// </summary>
        public static Rect AsMovedByXOffset(this Rect me, double xOffset)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : new Rect(new Point(me.Left + xOffset, me.Top), me.Size);
        }

        /// <summary>
        /// change Y offset but leave rect height untouched
        /// </summary>
        public static Rect AsMovedByYOffset(this Rect me, double yOffset)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : new Rect(new Point(me.Left, me.Top + yOffset), me.Size);
        }

        /// <summary>
        /// change X, Y offset but leave rect width and height untouched
        /// </summary>
        public static Rect AsMovedByOffset(this Rect me, Vector offsetVt)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : new Rect(me.TopLeft + offsetVt, me.Size);
        }

        /// <summary>
        /// change X, Y offset but leave rect width and height untouched
        /// </summary>
        public static Rect AsMovedByXYOffset(this Rect me, double xOffset, double yOffset)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : new Rect(new Point(me.Left + xOffset, me.Top + yOffset), me.Size);
        }

        /// <summary>
        /// reshape rectangle setting left coordinate
        /// </summary>
        public static Rect AsReshapedBySetLeft(this Rect me, double value)
        {
            // take care of order of Points (all combinations apply, Right>=Left, Top<=Bottom)
            return me == Rect.Empty
                ? Rect.Empty
                : LtRb(value, me.Top, me.Right, me.Bottom);
        }

        /// <summary>
        /// reshape rectangle setting top coordinate
        /// </summary>
        public static Rect AsReshapedBySetTop(this Rect me, double value)
        {
            // LtRb normalizes the corners, so a top set below Bottom swaps them instead of
            // producing a negative height.
            return me == Rect.Empty
                ? Rect.Empty
                : LtRb(me.Left, value, me.Right, me.Bottom);
        }

        /// <summary>
        /// reshape rectangle setting right coordinate
        /// </summary>
        public static Rect AsReshapedBySetRight(this Rect me, double value)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : LtRb(me.Left, me.Top, value, me.Bottom);
        }

        /// <summary>
        /// reshape rectangle setting bottom coordinate
        /// </summary>
        public static Rect AsReshapedBySetBottom(this Rect me, double value)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : LtRb(me.Left, me.Top, me.Right, value);
        }

        /// <summary>
        /// reshape rectangle setting topLeft coordinate
        /// </summary>
        public static Rect AsReshapedBySetTopLeft(this Rect me, Point valuePt)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : new Rect(valuePt, me.BottomRight);
        }

        /// <summary>
        /// reshape rectangle setting bottomRight coordinate
        /// </summary>
        public static Rect AsReshapedBySetBottomRight(this Rect me, Point valuePt)
        {
            return me == Rect.Empty
                ? Rect.Empty
                : new Rect(me.TopLeft, valuePt);
        }

        /// <summary>
        /// reshape rectangle by offsetting left coordinate
        /// </summary>
        public static Rect AsReshapedByLeftOfs(this Rect me, double offset)
        {
            // No Empty check: the ...Ofs reshapers pass Empty's infinite coordinates into the
            // point constructor. Overshooting the opposite edge swaps the edges.
            return new Rect(new Point(me.Left + offset, me.Top), me.BottomRight);
        }

        /// <summary>
        /// reshape rectangle by offsetting top coordinate
        /// </summary>
        public static Rect AsReshapedByTopOfs(this Rect me, double offset)
        {
            return new Rect(new Point(me.Left, me.Top + offset), me.BottomRight);
        }

        /// <summary>
        /// reshape rectangle by offsetting right coordinate
        /// </summary>
        public static Rect AsReshapedByRightOfs(this Rect me, double offset)
        {
            return new Rect(me.TopLeft, new Point(me.Right + offset, me.Bottom));
        }

        /// <summary>
        /// reshape rectangle by offsetting bottom coordinate
        /// </summary>
        public static Rect AsReshapedByBottomOfs(this Rect me, double offset)
        {
            return new Rect(me.TopLeft, new Point(me.Right, me.Bottom + offset));
        }

        /// <summary>
        /// reshape rectangle by moving topLeft by vector
        /// </summary>
        public static Rect AsReshapedByOfsTopLeft(this Rect me, Vector offsetVt)
        {
            return new Rect(me.TopLeft + offsetVt, me.BottomRight);
        }

        /// <summary>
        /// reshape rectangle by moving bottomRight by vector
        /// </summary>
        public static Rect AsReshapedByOfsBottomRight(this Rect me, Vector offsetVt)
        {
            return new Rect(me.TopLeft, me.BottomRight + offsetVt);
        }

        /// <summary>
        /// extend rect to left (setting/leaving right position and increasing width)
        /// </summary>
        /// <param name="width">new desired width</param>
        public static Rect AsExtendedToLeft(this Rect me, double width)
        {
            // Example: right 50 with width 20 gives left 30. A width larger than the distance past
            // zero is allowed. A negative width puts the left edge past the right one, and the
            // point constructor swaps them.
            return me == Rect.Empty
                        ? Rect.Empty
                        : new Rect(new Point(me.Right - width, me.Top), me.BottomRight);
        }

        /// <summary>
        /// extend rect to left (setting/leaving right position and increasing width)
        /// </summary>
        /// <param name="deltaWidth">delta to add to rect width</param>
        public static Rect AsExtendedToLeftByDelta(this Rect me, double deltaWidth)
        {
            // Example: width 10 with delta 5 moves left by 5 while right stays fixed.
            return me == Rect.Empty
                        ? Rect.Empty
                        : new Rect(new Point(me.Right - (me.Width + deltaWidth), me.Top), me.BottomRight);
        }

        /// <summary>
        /// extend rect to right (setting/leaving left position and increasing width)
        /// </summary>
        /// <param name="width">new desired width</param>
        public static Rect AsExtendedToRight(this Rect me, double width)
        {
            return me == Rect.Empty
                        ? Rect.Empty
                        : new Rect(me.TopLeft, new Point(me.Left + width, me.Bottom));
        }

        /// <summary>
        /// extend rect to right (setting/leaving left position and increasing width)
        /// </summary>
        /// <param name="deltaWidth">delta to add to rect width</param>
        public static Rect AsExtendedToRightByDelta(this Rect me, double deltaWidth)
        {
            return me == Rect.Empty
                        ? Rect.Empty
                        : new Rect(me.TopLeft, new Point(me.Left + (me.Width + deltaWidth), me.Bottom));
        }

        /// <summary>
        /// extend rect retaining center position of rect (x, y)
        /// Use negative deltaWidth and/or deltaHeight to shrink it.
        /// </summary>
        /// <param name="deltaSize">size delta to add to rect size. Use negative delta values to shrink the rect.</param>
        public static Rect AsInflatedByDelta(this Rect me, Size deltaSize)
        {
            if (me == Rect.Empty)
            {
                return me;
            }

            // Inflate adds the delta on each side, so the size grows by twice the delta. Example:
            // width 10 with delta 2 gives width 14. Shrinking past zero makes Rect.Inflate return
            // Empty.
            me.Inflate(deltaSize.Width, deltaSize.Height);
            return me;
        }

        /// <summary>
        /// extend rect retaining center position of rect (x, y)
        /// Use negative deltaWidth and/or deltaHeight to shrink it.
        /// </summary>
        /// <param name="deltaWidth">delta to add to rect width. Use negative delta value to shrink the rect.</param>
        /// <param name="deltaHeight">delta to add to rect height. Use negative delta value to shrink the rect.</param>
        public static Rect AsInflatedByDelta(this Rect me, double deltaWidth, double deltaHeight)
        {
            if (me == Rect.Empty)
            {
                return me;
            }

            me.Inflate(deltaWidth, deltaHeight);
            return me;
        }

        /// <summary>
        /// moves each edge of the rect by its own delta
        /// </summary>
        public static Rect AsInflatedByDelta(this Rect me, double deltaLeft, double deltaTop, double deltaRight, double deltaBottom)
        {
            // The corners go through LtRb, so deltas that cross the edges swap them instead of
            // making the size negative.
            return me == Rect.Empty
                ? me
                : LtRb(me.Left + deltaLeft, me.Top + deltaTop, me.Right + deltaRight, me.Bottom + deltaBottom);
        }

        /// <summary>
        /// extend rect retaining center position of rect (x, y)
        /// Use negative deltaWidth and/or deltaHeight to shrink it.
        /// </summary>
        /// <param name="delta">delta to add to rect size. Use negative delta value to shrink the rect.</param>
        public static Rect AsInflatedByDelta(this Rect me, double delta)
        {
            if (me == Rect.Empty)
            {
                return me;
            }

            me.Inflate(delta, delta);
            return me;
        }

        /// <summary>
        /// sets rect to new size retaining center position of rect (x, y)
        /// </summary>
        /// <param name="radius">radius to set (half width and height)</param>
        public static Rect AsRadiusSet(this Rect me, Vector radius)
        {
            if (me == Rect.Empty)
            {
                return me;
            }

            var center = me.Center();
            // The point constructor normalizes, so a negative radius component still gives a valid
            // rect with the same extent.
            var newBR = center + radius;

            return new Rect(
                point1: center - radius,
                point2: newBR);
        }

        /// <summary>
        /// sets rect to new size retaining center position of rect (x, y)
        /// </summary>
        /// <param name="factor">factor to multiply radius with</param>
        public static Rect AsRadiusMultipliedBy(this Rect me, double factor)
        {
            return me == Rect.Empty
                ? me
                : AsRadiusSet(me, me.Radius() * factor);
        }

        /// <summary>
        /// construct rect using left top point as (0, 0)
        /// </summary>
        public static Rect Rb(double right, double bottom)
        {
            return new Rect(point1: new Point(0, 0), point2: new Point(right, bottom));
        }

        /// <summary>
        /// construct rect from left, top, right and bottom coordinates
        /// </summary>
        public static Rect LtRb(double left, double top, double right, double bottom)
        {
            return new Rect(point1: new Point(left, top), point2: new Point(right, bottom));
        }

        /// <summary>
        /// construct rect from center point and radius in X and Y
        /// </summary>
        public static Rect CenterRadXY(Point centerPt, double radiusX, double radiusY)
        {
            return CenterRadXY(centerPt, new Vector(radiusX, radiusY));
        }

        /// <summary>
        /// construct rect from center point and radius vector
        /// </summary>
        public static Rect CenterRadXY(Point centerPt, Vector radius)
        {
            return new Rect(point1: centerPt - radius, point2: centerPt + radius);
        }

        /// <summary>
        /// construct square rect from center point and radius
        /// </summary>
        public static Rect CenterRad(Point centerPt, double radius)
        {
            return CenterRadXY(centerPt, new Vector(radius, radius));
        }

        /// <summary>
        /// calculates the bounding box between a set of coordinates
        /// </summary>
        /// <param name="a">first coordinate</param>
        /// <param name="otherPoints">other points to embrace</param>
        /// <returns>bounding box encapsulating all input points</returns>
        public static Rect GetBoundingBox(Point a, params Point[] otherPoints)
        {
            // A zero-size rect at a is the start, so one point gives a degenerate rect and not
            // Empty. Union grows it to cover each point.
            var rt = new Rect(a, new Size(0, 0));
            if (otherPoints != null)
            {
                foreach (var p in otherPoints)
                {
                    rt.Union(p);
                }
            }

            return rt;
        }

        /// <summary>
        /// calculates the bounding box between a set of coordinates
        /// </summary>
        /// <param name="points">set of coordinates to calculate the bounding box from</param>
        /// <returns>bounding box rect</returns>
        public static Rect GetBoundingBox(this IEnumerable<Point> points)
        {
            if (points == null)
            {
                return Rect.Empty;
            }

            using (IEnumerator<Point> e = points.GetEnumerator())
            {
                // An empty sequence gives Empty, unlike the params overload, which always has at
                // least one point.
                if (!e.MoveNext())
                {
                    return Rect.Empty;
                }

                var rt = new Rect(e.Current, new Size(0, 0));
                while (e.MoveNext())
                {
                    rt.Union(e.Current);
                }

                return rt;
            }
        }

        /// <summary>
        /// enlarge rect by changing its coordinates by point (min/max of coordinates within existing rect and point)
        /// </summary>
        public static Rect AsExtendedToEmbrace(this Rect me, Point pt)
        {
            return me == Rect.Empty
                        ? me
                        : LtRb(
                            Math.Min(me.Left, pt.X),
                            Math.Min(me.Top, pt.Y),
                            Math.Max(me.Right, pt.X),
                            Math.Max(me.Bottom, pt.Y));
        }

        /// <summary>
        /// enlarge rect by changing its coordinates by rect (min/max of coordinates within existing rect and point)
        /// </summary>
        public static Rect AsExtendedToEmbrace(this Rect me, Rect rt)
        {
            // The result is Empty only when me is Empty. When rt is Empty, its infinite edges are
            // not filtered out here.
            return me == Rect.Empty
                ? me
                : LtRb(
                    Math.Min(me.Left, rt.Left),
                    Math.Min(me.Top, rt.Top),
                    Math.Max(me.Right, rt.Right),
                    Math.Max(me.Bottom, rt.Bottom));
        }

        /// <summary>
        /// return with new size, keeping Left and Top
        /// </summary>
        public static Rect AsSizeSet(this Rect me, Size size)
        {
            return me == Rect.Empty ? me : new Rect(me.Location, size);
        }

        /// <summary>
        /// return with new width, keeping Left, Top and Height
        /// </summary>
        public static Rect AsWidthSet(this Rect me, double width)
        {
            return me == Rect.Empty ? me : new Rect(me.Location, new Size(width, me.Height));
        }

        /// <summary>
        /// return with new height, keeping Left, Top and Width
        /// </summary>
        public static Rect AsHeightSet(this Rect me, double height)
        {
            return me == Rect.Empty ? me : new Rect(me.Location, new Size(me.Width, height));
        }

        /// <summary>
        /// returns a clone of current Rect
        /// </summary>
        public static Rect Clone(this Rect me)
        {
            return new Rect(me.Location, me.Size);
        }

        /// <summary>
        /// return with new random set size
        /// </summary>
        public static Rect AsRandomSet(this Rect me, double? x, double? y, double? width, double? height)
        {
            // Each null argument keeps the current value. A negative width or height is passed to
            // the constructor as it is.
            return me == Rect.Empty
                ? me
                : new Rect(x ?? me.X, y ?? me.Y, width ?? me.Width, height ?? me.Height);
        }

        /// <summary>
        /// return with new random set size
        /// </summary>
        public static Rect AsRandomXYSet(this Rect me, double? x, double? y)
        {
            return me == Rect.Empty
                ? me
                : new Rect(x ?? me.X, y ?? me.Y, me.Width, me.Height);
        }

        /// <summary>
        /// return with all numbers rounded
        /// </summary>
        public static Rect AsNumbersRounded(this Rect me)
        {
            // Rounds the size on its own, so the rounded right edge can differ from a rounded
            // Right. AsRounded rounds the edges instead.
            return me == Rect.Empty
                ? me
                : new Rect(Math.Round(me.X), Math.Round(me.Y), Math.Round(me.Width), Math.Round(me.Height));
        }

        /// <summary>
        /// get intersection of rectangles
        /// </summary>
        public static Rect AsIntersectedBy(this Rect me, Rect otherRect)
        {
            return me == Rect.Empty ? Rect.Empty : Rect.Intersect(me, otherRect);
        }

        /// <summary>
        /// return true if all directions are positive
        /// </summary>
        public static bool AreAllBoundsPositiv(this Rect me)
        {
            // Right and Bottom are never smaller than Left and Top in a non-Empty rect, so they
            // are checked only for Empty's negative infinity.
            return 0 <= me.Top && 0 <= me.Left && 0 <= me.Bottom && 0 <= me.Right;
        }

        public static Rect AsRounded(this Rect me)
        {
            if (me.IsEmpty)
            {
                return me;
            }

            // X and Y are set first so that the size is computed from rounded edges. Example: X
            // 1.4, Right 3.6 gives X 1, Width 3. Rounding the width alone would give 2.
            var result = new Rect()
            {
                X = DoubleUtil.Round(me.X),
                Y = DoubleUtil.Round(me.Y),
            };

            result.Width = DoubleUtil.Round(me.Right) - result.X;
            result.Height = DoubleUtil.Round(me.Bottom) - result.Y;

            return result;
        }

        public static Rect AsRounded(this Rect me, int digits)
        {
            if (me.IsEmpty)
            {
                return me;
            }

            var result = new Rect()
            {
                X = DoubleUtil.Round(me.X, digits),
                Y = DoubleUtil.Round(me.Y, digits),
            };

            result.Width = DoubleUtil.Round(me.Right, digits) - result.X;
            result.Height = DoubleUtil.Round(me.Bottom, digits) - result.Y;

            return result;
        }

        /// <summary>
        /// converts rect to a double only rect with integer numbers only
        /// </summary>
        public static Int32Rect AsInt32Rect(this Rect me)
        {
            if (me.IsEmpty)
            {
                return XInt32Rect.Invalid;
            }

            Rect r = me.AsRounded();
            // Rounded edges keep the Int32Rect within one unit of the source. Values out of int
            // range are cast without a check.
            return new Int32Rect((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
        }

        /// <summary>
        /// return true if this rect (as area) contains the point (<paramref name="point"/>)
        /// </summary>
        public static bool IsEnclosing(this Rect me, Point point)
        {
            return me.Contains(point);
        }

        /// <summary>
        /// return true if this rect (as area) contains the rect (<paramref name="rect"/>)
        /// </summary>
        public static bool IsEnclosing(this Rect me, Rect rect)
        {
            return me.Contains(rect);
        }

        /// <summary>
        /// return true if width and height are both zero
        /// </summary>
        public static bool IsZeroArea(this Rect me)
        {
            // Empty has negative infinite size, so it counts as neither zero area nor
            // has-zero-area.
            return (me.Width == 0) && (me.Height == 0);
        }

        /// <summary>
        /// return true if width or height are zero (or both)
        /// </summary>
        public static bool HasZeroArea(this Rect me)
        {
            return (me.Width == 0) || (me.Height == 0);
        }

        /// <summary>
        /// returns a ceiling or floor Rect of input Rect. Use it to get the double rect broadly as an Int32Rect.
        /// </summary>
        /// <param name="r">input Rect</param>
        /// <returns>ceiling or floor Rect</returns>
        public static Rect CeilingRect(this Rect r)
        {
            if (r.IsEmpty)
            {
                return r;
            }

            double l = r.Left;
            double r1 = r.Right;
            double t = r.Top;
            double b = r.Bottom;

            // Rounds edges outward, away from the interior; for example, left 1.5 truncates to 1,
            // left -1.5 floors to -2, right 3.2 ceils to 4 and right -3.2 truncates to -3.
            l = l < 0 ? Math.Floor(l) : Math.Truncate(l);
            t = t < 0 ? Math.Floor(t) : Math.Truncate(t);
            r1 = r1 < 0 ? Math.Truncate(r1) : Math.Ceiling(r1);
            b = b < 0 ? Math.Truncate(b) : Math.Ceiling(b);

            return new Rect(l, t, r1 - l, b - t);
        }

        /// <summary>
        /// returns a truncation Rect of input Rect
        /// </summary>
        /// <param name="r">input Rect</param>
        /// <returns>truncation Rect</returns>
        public static Rect TruncRect(this Rect r)
        {
            if (r.IsEmpty)
            {
                return r;
            }

            double l = r.Left;
            double r1 = r.Right;
            double t = r.Top;
            double b = r.Bottom;

            // The opposite of CeilingRect for nonnegative coordinates: left 1.2 becomes 2 and
            // right 3.8 becomes 3, so a positive rect shrinks to whole numbers inside it. A rect
            // narrower than one unit can end with r1 < l, which makes the Width negative in the
            // constructor below.
            l = l >= 0 ? Math.Ceiling(l) : Math.Truncate(l);
            t = t >= 0 ? Math.Ceiling(t) : Math.Truncate(t);
            r1 = r1 >= 0 ? Math.Truncate(r1) : Math.Ceiling(r1);
            b = b >= 0 ? Math.Truncate(b) : Math.Ceiling(b);

            return new Rect(l, t, r1 - l, b - t);
        }

        /// <summary>
        /// returns a Rect broadened by an input value
        /// </summary>
        /// <param name="r">input Rect to broaden</param>
        /// <param name="broadness">broadness (padding) put around input Rect. Use negative value to shrink instead of broaden it</param>
        /// <returns>broadened Rect</returns>
        public static Rect BroadRect(this Rect r, double broadness)
        {
            // Zero broadness keeps the rect as it is. A negative broadness larger than half the
            // width or height makes Width or Height negative in the constructor.
            if (r.IsEmpty || broadness == 0)
            {
                return r;
            }

            return new Rect(r.X - broadness, r.Y - broadness, r.Width + 2 * broadness, r.Height + 2 * broadness);
        }

        /// <summary>
        /// returns an indicator whether the input Rect has equal left, top, right and bottom 
        /// coordinate with an epsilon tolerance allowed
        /// </summary>
        /// <param name="r1">input Rect 1</param>
        /// <param name="r2">input Rect 2</param>
        /// <param name="eps">allowed tolerance</param>
        /// <returns>true if both rects are equal (with a tolerance)</returns>
        public static bool EqualsEps(this Rect r1, Rect r2, double eps)
        {
            // Empty equals only Empty; comparison uses the largest absolute edge difference, so
            // every edge has to be within eps. Example: edges off by 0.1, 0.2, 0, 0.05 pass with
            // eps 0.2.
            if (r1.IsEmpty)
            {
                return r2 == Rect.Empty;
            }

            if (r2.IsEmpty)
            {
                return false;
            }

            return XMath.MaxAbs(
                r1.Left - r2.Left,
                r1.Top - r2.Top,
                r1.Right - r2.Right,
                r1.Bottom - r2.Bottom) <= eps;
        }

        /// <summary>
        /// return indicator whether all cells are filled with valid rect
        /// </summary>
        public static bool IsRectMatrixCompletelyFilled(Rect?[,] rect2D)
        {
            // An empty matrix gives true, because All on an empty sequence is true.
            return rect2D.EnumerableFrom().All(rect => rect.HasValue && rect.Value != Rect.Empty);
        }

        /// <summary>
        /// return indicator whether no cell is filled with valid rect
        /// </summary>
        public static bool IsRectMatrixCompletelyEmpty(Rect?[,] rect2D)
        {
            // A null cell and an Empty cell both count as empty.
            return rect2D.EnumerableFrom().All(rect => !rect.HasValue || rect.Value == Rect.Empty);
        }

        /// <summary>
        /// returns true if the filled cells of the given 2D matrix reach its first and last row and column
        /// </summary>
        public static bool IsRectMatrixPartiallyFilled(Rect?[,] rects)
        {
            if (rects == null)
            {
                return false;
            }

            int width = rects.GetLength(0);
            int height = rects.GetLength(1);

            // A zero-size matrix counts as reaching every border.
            if ((width == 0) || (height == 0))
            {
                return true;
            }

            int idxXMax = int.MinValue;
            int idxXMin = int.MaxValue;
            int idxYMax = int.MinValue;
            int idxYMin = int.MaxValue;

            for (int idxX = 0; idxX < width; idxX++)
            {
                for (int idxY = 0; idxY < height; idxY++)
                {
                    if (rects[idxX, idxY].HasValue &&
                        (rects[idxX, idxY].Value != Rect.Empty))
                    {
                        idxXMax = Math.Max(idxXMax, idxX);
                        idxXMin = Math.Min(idxXMin, idxX);
                        idxYMax = Math.Max(idxYMax, idxY);
                        idxYMin = Math.Min(idxYMin, idxY);
                    }
                }
            }

            // No filled cell, so the bounds stayed at their initial values.
            if (idxXMax == int.MinValue)
            {
                return false;
            }

            return (idxXMin == 0) && (idxXMax == width - 1) && (idxYMin == 0) && (idxYMax == height - 1);
        }

        /// <summary>
        /// return rotated rect by angle in radians around its center
        /// </summary>
        public static Rect RotateRectAroundCenter(this Rect rect, double angleRad)
        {
            // Rect.Transform replaces the rect with the axis-aligned bounding box of the rotated
            // corners, so any angle that is not a multiple of 90 degrees grows the rect. The angle
            // is converted to degrees because RotateAt takes degrees.
            if (rect.IsEmpty || angleRad == 0)
            {
                return rect;
            }

            var center = rect.Center();
            Matrix mx = Matrix.Identity;
            mx.RotateAt(angleRad.RadToDeg(), center.X, center.Y);
            rect.Transform(mx);

            return rect;
        }

        /// <summary>
        /// get Hausdorff distance between rects
        /// </summary>
        public static double HausdorffDist(this Rect a, Rect b)
        {
            // Returns infinity when either rect is Empty and 0 when they overlap or touch.
            // Otherwise it is the smallest of the 16 edge-to-edge distances.
            if (a.IsEmpty || b.IsEmpty)
            {
                return double.PositiveInfinity;
            }

            if (a.IntersectsWith(b))
            {
                return 0;
            }

            return XMath.MinAbs(
                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.TopRight, b.TopLeft, b.TopRight),
                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.TopRight, b.TopLeft, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.TopRight, b.BottomRight, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.TopRight, b.BottomRight, b.TopRight),

                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.BottomLeft, b.TopLeft, b.TopRight),
                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.BottomLeft, b.TopLeft, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.BottomLeft, b.BottomRight, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.TopLeft, a.BottomLeft, b.BottomRight, b.TopRight),

                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.TopRight, b.TopLeft, b.TopRight),
                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.TopRight, b.TopLeft, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.TopRight, b.BottomRight, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.TopRight, b.BottomRight, b.TopRight),

                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.BottomLeft, b.TopLeft, b.TopRight),
                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.BottomLeft, b.TopLeft, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.BottomLeft, b.BottomRight, b.BottomLeft),
                MathGeomHelper.LineHausdorffDist(a.BottomRight, a.BottomLeft, b.BottomRight, b.TopRight));
        }

        /// <summary>
        /// return rect shifted to be inside container - if this is not possible rect is resized
        /// </summary>
        public static Rect FitIn(this Rect r, Rect o)
        {
            // Returns Empty when either rect is Empty. The order is bottom/right shift first, then
            // clamp left/top, then shrink: a rect wider than the container is first pushed left,
            // then pinned at o.X, and only then cut at o.Right. Example: r=(5,0,30,10) in
            // o=(0,0,20,20) shifts to X=-25, is pinned at X=0, then Width becomes 20.
            if (r.IsEmpty || o.IsEmpty)
            {
                return Rect.Empty;
            }

            // check and fix right and then left but do it in such a way that rect's
            // position and size is preserved as much as possible

            double off = r.Right - o.Right;
            // Moving rather than resizing keeps the size whenever the rect fits; only the leftover
            // overflow after pinning to the left/top edge is trimmed below.
            if (off > 0)
            {
                r.X -= off;
            }

            off = r.Bottom - o.Bottom;
            if (off > 0)
            {
                r.Y -= off;
            }

            // Pinning to the container's left edge after the shift may push the right edge back
            // out; the resize step below handles that.
            if (r.X < o.X)
            {
                r.X = o.X;
            }

            if (r.Y < o.Y)
            {
                r.Y = o.Y;
            }

            // Recomputed because the pin above may have moved the right edge outward again; only
            // this step changes the size.
            off = r.Right - o.Right;
            if (off > 0)
            {
                r.Width -= off;
            }

            off = r.Bottom - o.Bottom;
            if (off > 0)
            {
                r.Height -= off;
            }

            return r;
        }

        /// <summary>
        /// return point shifted to be inside container rect
        /// </summary>
        public static Point FitIn(this Point o, Rect r)
        {
            // A point is treated as a zero-size rect, so it is clamped into the container and
            // never resized; an Empty container yields Empty's TopLeft.
            return FitIn(new Rect(o.X, o.Y, 0, 0), r).TopLeft;
        }

        public static Rect Inflate(this Rect r, Thickness t)
        {
            if (!r.IsEmpty)
            {
                double w = t.Left + t.Right;
                double h = t.Top + t.Bottom;

                // Requires the grown size to stay strictly positive; with a negative thickness
                // that would consume the whole width or height, the result is Empty instead of a
                // rect with zero or negative size. Example: width 10 with Left+Right = -10 gives
                // Empty.
                if ((-w < r.Width) && (-h < r.Height))
                {
                    r.X -= t.Left;
                    r.Width += w;

                    r.Y -= t.Top;
                    r.Height += h;

                    return r;
                }
            }

            // Also reached when the input is Empty.
            return Rect.Empty;
        }

        public static void SplitHorizontally(this Rect r, out Rect left, out Rect right, double splitRel = 0.5)
        {
            if (r.IsEmpty)
            {
                left = Rect.Empty;
                right = Rect.Empty;
                return;
            }

            // The split is proportional: splitRel 0.25 on width 40 gives a left of 10 and a right
            // of 30. Values outside 0..1 give a negative width, which the constructor does not
            // accept.
            double l = r.Width * splitRel;

            left = new Rect(r.X, r.Y, l, r.Height);
            right = new Rect(r.X + l, r.Y, r.Width - l, r.Height);
        }

        public static void SplitVertically(this Rect r, out Rect top, out Rect bottom, double splitRel = 0.5)
        {
            if (r.IsEmpty)
            {
                top = Rect.Empty;
                bottom = Rect.Empty;
                return;
            }

            // Example: height 40 split at 0.5 gives 20 and 20. The bottom part starts exactly
            // where the top part ends.
            double t = r.Height * splitRel;

            top = new Rect(r.X, r.Y, r.Width, t);
            bottom = new Rect(r.X, r.Y + t, r.Width, r.Height - t);
        }

        public static Rect Combine(this Rect r1, Rect r2)
        {
            // Empty takes the other operand, so Combine(Empty, Empty) gives Empty.
            if (r1.IsEmpty)
            {
                return r2;
            }

            if (r2.IsEmpty)
            {
                return r1;
            }

            r1.Union(r2);
            return r1;
        }

        public static Rect Combine(this Rect r1, Point p)
        {
            if (r1.IsEmpty)
            {
                // Combining with Empty starts a zero-size rect at p, the same as GetBoundingBox
                // for points.
                return new Rect(p, new Size());
            }

            r1.Union(p);
            return r1;
        }
        #endregion

        #region Implementation
        public static Rect AddExtent(this Rect r, Thickness t, bool reduce)
        {
            return AddExtent(r, t, reduce, avoidEmptyResult: true);
        }

        public static Rect AddExtent(this Rect r, Thickness t, bool reduce, bool avoidEmptyResult)
        {
            if (r.IsEmpty)
            {
                return Rect.Empty;
            }

            // With reduce set, the origin moves outward by Left/Top while the size grows by both
            // sides, so the rect grows around itself; without it, the origin moves inward while
            // the size still grows, so only the far edges move outward. Example: (10,10,20,20)
            // with thickness 2 and reduce gives (8,8,24,24); without reduce it gives
            // (12,12,24,24).
            if (reduce)
            {
                r.X -= t.Left;
                r.Y -= t.Top;
            }
            else
            {
                r.X += t.Left;
                r.Y += t.Top;
            }

            double newW = r.Width + t.Left + t.Right;
            double newH = r.Height + t.Top + t.Bottom;

            // Clamping to zero keeps a Rect valid, because a negative Width or Height set on a
            // Rect throws; the other branch reports Empty instead.
            if (avoidEmptyResult)
            {
                r.Width = Math.Max(0, newW);
                r.Height = Math.Max(0, newH);
            }
            else
            {
                if (newW < 0 || newH < 0)
                {
                    return Rect.Empty;
                }

                r.Width = newW;
                r.Height = newH;
            }

            return r;
        }

        public static Rect RemoveExtent(this Rect r, Thickness t, bool reduce)
        {
            return RemoveExtent(r, t, reduce, avoidEmptyResult: true);
        }

        public static Rect RemoveExtent(this Rect r, Thickness t, bool reduce, bool avoidEmptyResult)
        {
            if (r.IsEmpty)
            {
                return Rect.Empty;
            }

            // Mirror of AddExtent: reduce moves the origin inward while the size shrinks by both
            // sides, so RemoveExtent(AddExtent(r, t, true), t, true) returns r when nothing was
            // clamped.
            if (reduce)
            {
                r.X += t.Left;
                r.Y += t.Top;
            }
            else
            {
                r.X -= t.Left;
                r.Y -= t.Top;
            }

            double newW = r.Width - t.Left - t.Right;
            double newH = r.Height - t.Top - t.Bottom;

            // Clamping to zero avoids a negative Width or Height, which a Rect does not accept;
            // Example: width 10 minus Left 8 and Right 8 gives width 0, or Empty when clamping is
            // off.
            if (avoidEmptyResult)
            {
                r.Width = Math.Max(0, newW);
                r.Height = Math.Max(0, newH);
            }
            else
            {
                if (newW < 0 || newH < 0)
                {
                    return Rect.Empty;
                }

                r.Width = newW;
                r.Height = newH;
            }

            return r;
        }

        /// <summary>
        /// Gives the margins that separate r2 from r1, so that r2 equals r1.RemoveExtent(result,
        /// reduce: true) when r2 lies inside r1. Values become negative on any side where r2 sticks
        /// out past r1. Either rect being Empty gives a zero thickness.
        /// </summary>
        public static Thickness Remove(this Rect r1, Rect r2)
        {
            if (r1.IsEmpty || r2.IsEmpty)
            {
                return new Thickness(0);
            }

            double left = r2.Left - r1.Left;
            double top = r2.Top - r1.Top;
            double right = r1.Right - r2.Right;
            double bottom = r1.Bottom - r2.Bottom;

            return new Thickness(left, top, right, bottom);
        }
        #endregion
    }
}
