/*
 * Builds a clip geometry that follows the inner edge of a Border, where its stroke ends and its
 * content begins, and publishes it through an attached property. Setting CalculateExactClipping to
 * true on a Border binds ExactClip to a converter fed by the Border's actual size, thickness,
 * corner radius and ClipToBounds, so the geometry is rebuilt whenever any of them changes.
 * GetExactClipGeometry first shrinks the bounds by the thickness, then derives per-side inner
 * radii through Radii, and GenerateGeometry traces the rounded outline into a frozen
 * StreamGeometry.
 */
using TordaNex.Controls.Common.Converters;
using TordaNex.Utilities.Common.Math;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Helper methods to simplify WPF tasks.
    /// </summary>
    public static class BorderExt
    {
        /// <summary>
        /// Holds each corner radius as two values, one for each side it touches, so a corner
        /// between sides of unequal thickness becomes an ellipse quadrant. LeftTop is the top-left
        /// corner's horizontal extent along the top edge, TopLeft is its vertical extent down the
        /// left edge, and the pattern continues clockwise.
        /// </summary>
        private struct Radii
        {
            internal Radii(CornerRadius radii, Thickness borders, bool outer)
            {
                double left = 0.5 * borders.Left;
                double top = 0.5 * borders.Top;
                double right = 0.5 * borders.Right;
                double bottom = 0.5 * borders.Bottom;
                // Outer radii grow by half the adjoining side's thickness. A zero corner stays
                // exactly zero, so a square corner isn't turned into a small curve.
                if (outer)
                {
                    if (DoubleUtil.IsZero(radii.TopLeft))
                    {
                        LeftTop = TopLeft = 0.0;
                    }
                    else
                    {
                        LeftTop = radii.TopLeft + left;
                        TopLeft = radii.TopLeft + top;
                    }
                    if (DoubleUtil.IsZero(radii.TopRight))
                    {
                        TopRight = RightTop = 0.0;
                    }
                    else
                    {
                        TopRight = radii.TopRight + top;
                        RightTop = radii.TopRight + right;
                    }
                    if (DoubleUtil.IsZero(radii.BottomRight))
                    {
                        RightBottom = BottomRight = 0.0;
                    }
                    else
                    {
                        RightBottom = radii.BottomRight + right;
                        BottomRight = radii.BottomRight + bottom;
                    }
                    if (DoubleUtil.IsZero(radii.BottomLeft))
                    {
                        BottomLeft = LeftBottom = 0.0;
                    }
                    else
                    {
                        BottomLeft = radii.BottomLeft + bottom;
                        LeftBottom = radii.BottomLeft + left;
                    }
                }
                else
                {
                    // Inner radii shrink by half the adjoining side's thickness and are clamped at
                    // zero. With TopLeft 10, Left 4 and Top 2: LeftTop = 10 − 2 = 8 and TopLeft =
                    // 10 − 1 = 9. A radius of 1 under a 4-wide side gives 0, which is a square
                    // inner corner.
                    LeftTop = Math.Max(0.0, radii.TopLeft - left);
                    TopLeft = Math.Max(0.0, radii.TopLeft - top);
                    TopRight = Math.Max(0.0, radii.TopRight - top);
                    RightTop = Math.Max(0.0, radii.TopRight - right);
                    RightBottom = Math.Max(0.0, radii.BottomRight - right);
                    BottomRight = Math.Max(0.0, radii.BottomRight - bottom);
                    BottomLeft = Math.Max(0.0, radii.BottomLeft - bottom);
                    LeftBottom = Math.Max(0.0, radii.BottomLeft - left);
                }
            }

            internal double LeftTop;
            internal double TopLeft;
            internal double TopRight;
            internal double RightTop;
            internal double RightBottom;
            internal double BottomRight;
            internal double BottomLeft;
            internal double LeftBottom;
        }

        #region CalculateExactClipping
        /// <summary>
        /// On a Border, the change callback attaches or removes the binding that keeps ExactClip up
        /// to date. On any other object the value is stored but has no effect.
        /// </summary>
        public static DependencyProperty CalculateExactClippingProperty =
            DependencyProperty.RegisterAttached
            (
                "CalculateExactClipping",
                typeof(bool),
                typeof(BorderExt),
                new FrameworkPropertyMetadata(false, OnExactClippingChanged)
            );

        public static void SetCalculateExactClipping(DependencyObject o, bool value) => o.SetValue(CalculateExactClippingProperty, value);
        public static bool GetCalculateExactClipping(DependencyObject o) => (bool)o.GetValue(CalculateExactClippingProperty);
        #endregion

        #region ExactClip
        private static void OnExactClipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Receives the geometry produced by the binding set up in OnExactClippingChanged. It is
        /// null when ClipToBounds is false or the inner area is empty. Nothing in this class
        /// assigns it to the Border's own Clip.
        /// </summary>
        public static DependencyProperty ExactClipProperty =
            DependencyProperty.RegisterAttached
            (
                "ExactClip",
                typeof(Geometry),
                typeof(BorderExt),
                new FrameworkPropertyMetadata(null, OnExactClipChanged)
            );

        public static void SetExactClip(DependencyObject o, Geometry value) => o.SetValue(ExactClipProperty, value);
        public static Geometry GetExactClip(DependencyObject o) => (Geometry)o.GetValue(ExactClipProperty);
        #endregion

        /// <summary>
        /// Reads the Border's ActualWidth and ActualHeight, so before layout both are 0 and the
        /// result is null.
        /// </summary>
        public static Geometry GetExactClipGeometry(Border b) =>
            GetExactClipGeometry(b.ActualWidth, b.ActualHeight, b.BorderThickness, b.CornerRadius);

        public static Geometry GetExactClipGeometry(double w, double h, Thickness thickness, CornerRadius cornerRadius)
        {
            var rect = HelperDeflateRect(new Rect(0.0, 0.0, w, h), thickness);
            // A zero width or height yields null instead of a degenerate figure, for example when
            // the left and right thicknesses together equal the element's width.
            if (!DoubleUtil.IsZero(rect.Width) && !DoubleUtil.IsZero(rect.Height))
            {
                // false selects inner radii, which matches the deflated rectangle.
                Radii radii = new Radii(cornerRadius, thickness, false);
                var sg = new StreamGeometry();
                using (StreamGeometryContext ctx = sg.Open())
                {
                    GenerateGeometry(ctx, rect, radii);
                }
                // Freezing makes the geometry unmodifiable, and a frozen Freezable can also be
                // used from other threads.
                sg.Freeze();
                return sg;
            }
            return null;
        }

        private static void OnExactClippingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that aren't a Border are ignored.
            if(d is Border b)
            {
                if((bool)e.NewValue)
                {
                    var multiBinding = new MultiBinding 
                    { 
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.OneWay,
                        Converter = new GeneralMultiConverter((oa, t) => 
                        {
                            // The indexes follow the order of the Bindings.Add calls below, so
                            // reordering those calls breaks these casts.
                            if((bool)oa[4])
                            {
                                return GetExactClipGeometry((double)oa[0], (double)oa[1], (Thickness)oa[2], (CornerRadius)oa[3]);
                            }
                            return null;
                        })
                    };
                    multiBinding.Bindings.Add(new Binding(nameof(b.ActualWidth)) { Source = b });
                    multiBinding.Bindings.Add(new Binding(nameof(b.ActualHeight)) { Source = b });
                    multiBinding.Bindings.Add(new Binding(nameof(b.BorderThickness)) { Source = b });
                    multiBinding.Bindings.Add(new Binding(nameof(b.CornerRadius)) { Source = b });
                    multiBinding.Bindings.Add(new Binding(nameof(b.ClipToBounds)) { Source = b });

                    // A change to any of the five source properties re-runs the converter, which
                    // keeps the clip in step with resizing and style changes.
                    b.SetBinding(ExactClipProperty, multiBinding);
                }
                else
                {
                    // ClearValue removes the binding and returns ExactClip to its null default.
                    b.ClearValue(ExactClipProperty);
                }
            }
        }

        /// <summary>
        /// Traces one closed, filled figure clockwise, starting where the top-left curve ends: a
        /// line along each side, then an arc for each rounded corner. Points are first computed
        /// relative to rect's origin; the letters mark where a straight side meets a corner curve.
        /// </summary>
        private static void GenerateGeometry(StreamGeometryContext ctx, Rect rect, Radii radii)
        {
            var leftTopInnerCorner = new Point(radii.LeftTop, 0.0); // A
            var rightTopInnerCorner = new Point(rect.Width - radii.RightTop, 0.0); // B
            var topRightInnerCorner = new Point(rect.Width, radii.TopRight); // C
            var bottomRightInnerCorner = new Point(rect.Width, rect.Height - radii.BottomRight); // D
            var rightBottomInnerCorner = new Point(rect.Width - radii.RightBottom, rect.Height); // E
            var leftBottomInnerCorner = new Point(radii.LeftBottom, rect.Height); // G
            var bottomLeftInnerCorner = new Point(0.0, rect.Height - radii.BottomLeft); // H
            var topLeftInnerCorner = new Point(0.0, radii.TopLeft); // I

            // follow the rule that if size*2 > available space (for corner radius), scale all radii to fit
            if(leftTopInnerCorner.X > rightTopInnerCorner.X)
            {
                // Example: a width of 10 with LeftTop 8 and RightTop 8 puts A at 8 and B at 2, so
                // they cross. Both move to 8 / 16 × 10 = 5, giving each corner a share of the side
                // in proportion to its radius. The branch runs only when the radii sum exceeds the
                // side length, so the divisor is never zero.
                double scale = radii.LeftTop / (radii.LeftTop + radii.RightTop) * rect.Width;
                leftTopInnerCorner.X = scale;
                rightTopInnerCorner.X = scale;
            }
            if(topRightInnerCorner.Y > bottomRightInnerCorner.Y)
            {
                // The same proportional split is applied to the right, bottom and left sides in
                // turn.
                double scale = radii.TopRight / (radii.TopRight + radii.BottomRight) * rect.Height;
                topRightInnerCorner.Y = scale;
                bottomRightInnerCorner.Y = scale;
            }
            if(rightBottomInnerCorner.X < leftBottomInnerCorner.X)
            {
                double scale = radii.LeftBottom / (radii.LeftBottom + radii.RightBottom) * rect.Width;
                rightBottomInnerCorner.X = scale;
                leftBottomInnerCorner.X = scale;
            }
            if(bottomLeftInnerCorner.Y < topLeftInnerCorner.Y)
            {
                double scale = radii.TopLeft / (radii.TopLeft + radii.BottomLeft) * rect.Height;
                bottomLeftInnerCorner.Y = scale;
                topLeftInnerCorner.Y = scale;
            }

            // translate the inner corners to align themselves with rect
            var v = new Vector(rect.TopLeft.X, rect.TopLeft.Y);
            leftTopInnerCorner += v;
            rightTopInnerCorner += v;
            topRightInnerCorner += v;
            bottomRightInnerCorner += v;
            rightBottomInnerCorner += v;
            leftBottomInnerCorner += v;
            bottomLeftInnerCorner += v;
            topLeftInnerCorner += v;

            // Both the filled and closed flags are true, so the figure joins back to its start
            // point after the last segment.
            ctx.BeginFigure(leftTopInnerCorner, true, true);
            ctx.LineTo(rightTopInnerCorner, true, false);

            // The arc size is the horizontal and vertical distance between the two ends of the
            // corner. When both are zero the corner is square, so the arc is skipped and the two
            // straight lines meet.
            double xSize = topRightInnerCorner.X - rightTopInnerCorner.X;
            double ySize = topRightInnerCorner.Y - rect.TopRight.Y;
            if(!DoubleUtil.IsZero(xSize) || !DoubleUtil.IsZero(ySize))
            {
                ctx.ArcTo(topRightInnerCorner, new Size(xSize, ySize), 0.0, false, SweepDirection.Clockwise, true, false);
            }

            ctx.LineTo(bottomRightInnerCorner, true, false);
            xSize = rect.BottomRight.X - rightBottomInnerCorner.X;
            ySize = rect.BottomRight.Y - bottomRightInnerCorner.Y;
            if(!DoubleUtil.IsZero(xSize) || !DoubleUtil.IsZero(ySize))
            {
                ctx.ArcTo(rightBottomInnerCorner, new Size(xSize, ySize), 0.0, false, SweepDirection.Clockwise, true, false);
            }

            ctx.LineTo(leftBottomInnerCorner, true, false);
            xSize = leftBottomInnerCorner.X - rect.BottomLeft.X;
            ySize = rect.BottomLeft.Y - bottomLeftInnerCorner.Y;
            if(!DoubleUtil.IsZero(xSize) || !DoubleUtil.IsZero(ySize))
            {
                ctx.ArcTo(bottomLeftInnerCorner, new Size(xSize, ySize), 0.0, false, SweepDirection.Clockwise, true, false);
            }

            ctx.LineTo(topLeftInnerCorner, true, false);
            xSize = leftTopInnerCorner.X - rect.TopLeft.X;
            ySize = topLeftInnerCorner.Y - rect.TopLeft.Y;
            if(DoubleUtil.IsZero(xSize) && DoubleUtil.IsZero(ySize)) return;
            ctx.ArcTo(leftTopInnerCorner, new Size(xSize, ySize), 0.0, false, SweepDirection.Clockwise, true, false);
        }

        /// <summary>
        /// Moves the origin by the left and top thickness and shrinks the size by both sides,
        /// clamping at zero. For example, 100×50 with Thickness(2,3,4,5) gives Rect(2,3,94,42).
        /// </summary>
        private static Rect HelperDeflateRect(Rect rt, Thickness thick)
        {
            return new Rect(rt.Left + thick.Left, rt.Top + thick.Top,
                Math.Max(0.0, rt.Width - thick.Left - thick.Right), Math.Max(0.0, rt.Height - thick.Top - thick.Bottom));
        }
    }
}
