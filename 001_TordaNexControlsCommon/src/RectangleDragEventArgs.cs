/*
 * Carries routed event data for dragging a ResizableRectangle: where the drag began and its resize
 * mode, then for each step either an edge displacement or a position offset. Apply turns one step
 * into a new rectangle in three stages. Edge moves are first limited to the clip area, then the
 * size is kept at least minSize, and last the offset is added and the result is kept inside the
 * clip or cut to it.
 */
using System;
using System.Windows;

namespace TordaNex.Controls.Common
{
    #region Drag delegates and handlers

    public class RectangleDragStartedEventArgs : RoutedEventArgs
    {
        private readonly Vector m_offset;
        private readonly RectangleResizeMode m_resizeMode;

        public RectangleDragStartedEventArgs(Vector offset, RectangleResizeMode mode)
        {
            m_offset = offset;
            m_resizeMode = mode;
            // Setting RoutedEvent here lets the args be passed straight to RaiseEvent for
            // DragStartedEvent.
            this.RoutedEvent = ResizableRectangle.DragStartedEvent;
        }

        /// <summary>
        /// Casts to the typed delegate and calls it directly. A handler registered with any other
        /// delegate type throws InvalidCastException here.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((RectangleDragStartedEventHandler)genericHandler)(genericTarget, this);
        }

        public Vector Offset
        {
            get { return m_offset; }
        }

        public RectangleResizeMode Mode
        {
            get { return m_resizeMode; }
        }
    }

    public class RectangleDragDeltaEventArgs : RoutedEventArgs
    {
        private readonly Thickness m_sizeChange;
        private readonly Vector m_offset;
        private readonly RectangleResizeMode m_resizeMode;

        /// <summary>
        /// Each public constructor carries either edge displacements or a move, with the other part
        /// left at zero. Apply on such args therefore changes only the size or only the position.
        /// </summary>
        public RectangleDragDeltaEventArgs(
            Thickness size,
            RectangleResizeMode mode) :
            this(size, new Vector(), mode)
        { }

        public RectangleDragDeltaEventArgs(
            Vector offset,
            RectangleResizeMode mode) :
            this(new Thickness(), offset, mode)
        { }

        protected RectangleDragDeltaEventArgs(
            Thickness size,
            Vector offset,
            RectangleResizeMode mode)
        {
            m_sizeChange = size;
            m_offset = offset;
            m_resizeMode = mode;
            this.RoutedEvent = ResizableRectangle.DragDeltaEvent;
        }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((RectangleDragDeltaEventHandler)genericHandler)(genericTarget, this);
        }

        public Rect Apply(
            Rect r,
            Rect clip,
            bool shrinkIfClips,
            Size minSize,
            bool shiftIfSizeExceeds,
            bool keepHorDistFromCenter = false)
        {
            return Apply(r, m_sizeChange, m_offset, clip, shrinkIfClips, minSize, shiftIfSizeExceeds, keepHorDistFromCenter);
        }

        public static Rect Apply(
            Rect r,
            Thickness t,
            Vector offset,
            Rect clip,
            bool shrinkIfClips,
            Size minSize,
            bool shiftIfSizeExceeds,
            bool keepHorDistFromCenter = false)
        {
            if (r.IsEmpty)
                return Rect.Empty;

            if (minSize.IsEmpty)
                minSize = new Size(0, 0);

            // With no clip there is nothing to shrink against, so the later branches only add the
            // offset.
            shrinkIfClips &= !clip.IsEmpty;

            if (!clip.IsEmpty)
            {
                // Each Thickness side is a signed displacement of that edge along its axis. Only
                // outward moves past the clip are cut back, so that edge lands exactly on the
                // clip.
                if (t.Left < 0.0 && r.Left + t.Left < clip.Left)
                {
                    t.Left = clip.Left - r.Left;
                }
                if (t.Right > 0.0 && r.Right + t.Right > clip.Right)
                {
                    t.Right = clip.Right - r.Right;
                }
                if (t.Top < 0.0 && r.Top + t.Top < clip.Top)
                {
                    t.Top = clip.Top - r.Top;
                }
                if (t.Bottom > 0.0 && r.Bottom + t.Bottom > clip.Bottom)
                {
                    t.Bottom = clip.Bottom - r.Bottom;
                }
            }

            Rect oldRect = r;

            if (t.Left != 0.0)
            {
                r.Width = Math.Max(minSize.Width, r.Width - t.Left);
                // Example: with X 10, width 50, minimum 20 and t.Left 40, the width becomes 20.
                // With shifting, X becomes 50 and the right edge moves to 70; without it, X
                // becomes 40 and the right edge stays at 60.
                if (shiftIfSizeExceeds)
                {
                    r.X += t.Left;
                }
                else
                {
                    r.X += oldRect.Width - r.Width;
                }
            }

            if (t.Right != 0.0)
            {
                r.Width = Math.Max(minSize.Width, r.Width + t.Right);
                // When the width reaches the minimum and shifting is on, the left edge moves
                // instead. For example, width 50, t.Right -40 and minimum 20 move X by -10.
                if (shiftIfSizeExceeds && r.Width == minSize.Width)
                {
                    r.X += (oldRect.Width + t.Right - minSize.Width);
                }
            }

            // In this mode the top and bottom move by opposite amounts, taken from Top when it is
            // nonzero, so the vertical center stays put. Example: Top -5 makes the height 10
            // larger and moves Y up by 5. In the else branch, Y moves by half the height lost,
            // which also keeps the center.
            if (keepHorDistFromCenter)
            {
                if (t.Top != 0.0 || t.Bottom != 0.0)
                {
                    double topSizeChange = t.Top;
                    double bottomSizeChange = t.Bottom;
                    if (topSizeChange != 0.0)
                        bottomSizeChange = -topSizeChange;
                    else
                        topSizeChange = -bottomSizeChange;

                    r.Height = Math.Max(minSize.Height, r.Height + bottomSizeChange - topSizeChange);
                    if (r.Height + bottomSizeChange - topSizeChange > minSize.Height)
                        r.Y += topSizeChange;
                    else
                        r.Y += (oldRect.Height - r.Height) / 2;
                }
            }
            else
            {
                if (t.Top != 0.0)
                {
                    r.Height = Math.Max(minSize.Height, r.Height - t.Top);
                    if (shiftIfSizeExceeds)
                    {
                        r.Y += t.Top;
                    }
                    else
                    {
                        r.Y += oldRect.Height - r.Height;
                    }
                }

                if (t.Bottom != 0.0)
                {
                    r.Height = Math.Max(minSize.Height, r.Height + t.Bottom);
                    if (shiftIfSizeExceeds && r.Height == minSize.Height)
                    {
                        r.Y += (oldRect.Height + t.Bottom - minSize.Height);
                    }
                }
            }

            // Here the rectangle moves freely and Rect.Intersect cuts off whatever lands outside
            // the clip, so it shrinks. A rectangle moved fully outside becomes Rect.Empty.
            if (shrinkIfClips)
            {
                // Increase position
                r.X += offset.X;
                r.Y += offset.Y;

                // Intersect with clip
                r.Intersect(clip);
            }
            else if (!clip.IsEmpty)
            {
                // Increase position
                r.X = TordaNex.Utilities.Common.Math.XMath.Clamp(r.X + offset.X, clip.Left, clip.Right - r.Width);
                // X and Y are passed to XMath.Clamp with bounds that keep the whole rectangle
                // inside the clip. The Intersect that follows trims only a rectangle larger than
                // the clip.
                r.Y = TordaNex.Utilities.Common.Math.XMath.Clamp(r.Y + offset.Y, clip.Top, clip.Bottom - r.Height);

                // Intersect with clip
                r.Intersect(clip);
            }
            else
            {
                r.X += offset.X;
                r.Y += offset.Y;
            }

            // Rect is a struct, so the caller's rectangle is unchanged and this is a new value.
            return r;
        }

        public Thickness SizeChange
        {
            get { return m_sizeChange; }
        }

        public Vector PositionChange
        {
            get { return m_offset; }
        }

        public RectangleResizeMode Mode
        {
            get { return m_resizeMode; }
        }
    }

    #endregion Drag delegates and handlers
}
