using System;
using System.Windows;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Event arguments for the <see cref="ResizableRectangle.DragCompleted"/> event.
    /// </summary>
    public class RectangleDragCompletedEventArgs : RoutedEventArgs
    {
        private readonly Thickness m_sizeChange;
        private readonly Vector m_offset;

        private readonly bool m_wasCanceled;
        private readonly RectangleResizeMode m_resizeMode;

        /// <summary>
        /// Only the edges of a resize drag are set here; the position change stays at zero.
        /// </summary>
        public RectangleDragCompletedEventArgs( Thickness size, bool wasCanceled, RectangleResizeMode mode)
            : this(size, new Vector(), wasCanceled, mode)
        {
        }

        /// <summary>
        /// For a Center drag, which moves the rectangle and leaves every edge change at zero.
        /// </summary>
        public RectangleDragCompletedEventArgs(Vector offset, bool wasCanceled, RectangleResizeMode mode)
            : this(new Thickness(), offset, wasCanceled, mode)
        {
        }

        protected RectangleDragCompletedEventArgs(Thickness size, Vector offset, bool wasCanceled, RectangleResizeMode mode)
        {
            m_sizeChange = size;
            m_offset = offset;
            m_wasCanceled = wasCanceled;
            m_resizeMode = mode;
            // Fixing the routed event here lets the argument be raised directly, without the
            // caller naming the event.
            this.RoutedEvent = ResizableRectangle.DragCompletedEvent;
        }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            var handler = (RectangleDragCompletedEventHandler) genericHandler;
            handler(genericTarget, this);
        }

        public Rect Apply( Rect r, Rect clip, bool shrinkIfClips, Size minSize, bool shiftIfSizeExceeds, bool keepHorizontalDist )
        {
            // A canceled drag always leaves the rectangle as it was, whatever the recorded change.
            if( this.Canceled ) return r;
            return RectangleDragDeltaEventArgs.Apply( r, m_sizeChange, m_offset, clip, shrinkIfClips, minSize, shiftIfSizeExceeds, keepHorizontalDist );
        }

        /// <summary>
        /// Gets the change to the Thumbs size as a Thickness that describes the 
        /// change to the control's top, left, bottom, and right edges.  Note that these
        /// are dependent on what thumb was actually dragged (only
        /// top might change, another time only the left, etc.) so any code should prepare
        /// for these events to only have one component non-0.
        /// </summary>
        public Thickness SizeChange { get { return m_sizeChange; } }
        public Vector PositionChange { get { return m_offset; } }

        public bool Canceled { get { return m_wasCanceled; } }
        public RectangleResizeMode Mode { get { return m_resizeMode; } }
    }
}
