/*
 * Turns a WPF shape's stroke settings into a standalone Pen, optionally with another brush and a
 * scale factor, and takes the write lock of a WriteableBitmap with a bounded number of retries.
 * SafeLock retries only on the one COM error code that the code treats as "already locked". Any
 * other COM failure is rethrown as WICException, whose ToString adds the converted error code to
 * the usual message, inner exception and stack trace. A true result from SafeLock means the lock
 * is now held, and the caller must release it with WriteableBitmap.Unlock.
 */
using System;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Threading;
using TordaNex.Utilities.Common.Threading;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace TordaNex.Utilities.Common.Wpf
{
    /// <summary>
    /// Common extension methods for <see cref="System.Windows.Shapes.Shape"/>.
    /// </summary>
    public static class XShape
    {
        /// <summary>
        /// Generates a pen according to the current shape's properties.
        /// </summary>
        /// <param name="p">The shape to consider.</param>
        /// <param name="overrideStroke">Optionally override the stroke brush from the shape.</param>
        /// <param name="scale">Optional scale factor.</param>
        /// <returns>The pen.</returns>
        public static Pen GetPen(this Shape p, Brush overrideStroke = null, double scale = 1)
        {
            // A missing shape, a zero stroke thickness or a zero scale all give no pen rather than
            // an invisible one, so callers must handle null.
            if (p == null || p.StrokeThickness == 0.0 || scale == 0)
            {
                return null;
            }
            // A passed brush always wins over the shape's own Stroke; if both are null there is
            // nothing to draw and null is returned.
            var stroke = overrideStroke ?? p.Stroke;
            if (stroke == null)
            {
                return null;
            }
            // The sign of the scale is dropped, and so is the sign of the thickness below. For
            // example, thickness 2 with scale -1.5 gives a pen 3 units wide.
            scale = System.Math.Abs(scale);
            var pen = new Pen
            {
                Thickness = System.Math.Abs(p.StrokeThickness) * scale,
                Brush = stroke,
                StartLineCap = p.StrokeStartLineCap,
                EndLineCap = p.StrokeEndLineCap,
                DashCap = p.StrokeDashCap,
                LineJoin = p.StrokeLineJoin,
                MiterLimit = p.StrokeMiterLimit,
            };
            var dashes = p.StrokeDashArray;
            var offset = p.StrokeDashOffset * scale;
            // A DashStyle is only built when there is a dash array or a non-zero offset, so plain
            // strokes keep the pen's default solid style.
            if (dashes != null || offset != 0.0)
            {
                // Each dash entry is multiplied by the same absolute scale into a new collection,
                // leaving the shape's own StrokeDashArray untouched. A null array stays null while
                // the offset is still applied.
                var dashes_scaled = dashes == null ? null : new DoubleCollection(dashes.Select(d => d * scale));
                pen.DashStyle = new DashStyle(dashes_scaled, offset);
            }
            return pen;
        }
    }

    /// <summary>
    /// Extension methods for <see cref="WriteableBitmap"/>
    /// </summary>
    public static class XWriteableBitmap
    {
        /// <summary>
        /// This method is thread save. <see cref="WriteableBitmap.Lock"/> should never be called
        /// outside this extension method. 
        /// </summary>
        /// <param name="bmp">WriteableBitmap to lock</param>
        /// <returns>true if it was locked, false if it cannot be locked because the bitmap can currently not be changed in an other (write or copy) thread</returns>
        public static bool SafeLock(this WriteableBitmap bmp)
        {
            if (bmp == null)
                throw new ArgumentNullException(nameof(bmp));

            // Ten rounds of ten immediate attempts give at most 100 Lock calls, with a 1 ms sleep
            // after each round of ten failures, so the call gives up after roughly ten sleeps.
            for (int i = 0; i < 10; i++)
            {
                for (int k = 0; k < 10; k++)
                {
                    try
                    {
                        bmp.Lock();
                        return true;
                    }
                    catch (COMException x)
                    {
                        if (x.ErrorCode == -2003292403)//WriteableBitmap is locked, we have to wait
                            continue;
                        // Any COM error other than the locked code stops the retries at once and
                        // is rethrown with its message, inner exception and error code kept.
                        throw new WICException(x);
                    }
                }

                Thread.Sleep(1);//wait until the bitmap is not locked any more or we performed all retries
            }
            // Every attempt met the locked code, so the bitmap was not locked and the caller must
            // not call Unlock.
            return false;
        }
    }


    /// <summary>
    /// COM exception with more detailed messages.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class WICException : COMException
    {
        /// <summary>
        /// Construct from general <see cref="COMException"/>.
        /// </summary>
        /// <param name="copy">The exception to copy.</param>
        public WICException(COMException copy)
            : base(copy.Message, copy.InnerException)
        {
            // The base constructor used here takes no error code, so HResult is copied by hand to
            // keep ErrorCode equal to that of the wrapped exception.
            HResult = copy.ErrorCode;
        }
        /// <summary>
        /// Construct.
        /// </summary>
        public WICException()
        {
        }
        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="message">The message.</param>
        public WICException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/>.</param>
        /// <param name="context">The <see cref="StreamingContext"/>.</param>
        protected WICException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner exception.</param>
        public WICException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="errorCode">The error code.</param>
        public WICException(string message, int errorCode)
            : base(message, errorCode)
        {
        }

        /// <summary>
        /// Converts this exception to string.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            string message = Message;
            // The header is the runtime type name followed by the error code as converted through
            // WICErrorCode, in parentheses; message, inner exception and stack trace are appended
            // only when present.
            string str = string.Format("{0} ({1})", GetType(), WICErrorCode);
            if (!string.IsNullOrEmpty(message))
            {
                str = str + ": " + message;
            }
            Exception innerException = InnerException;
            if (innerException != null)
            {
                str = string.Format("{0} ---> {1}", str, innerException);
            }
            if (StackTrace != null)
            {
                str = str + Environment.NewLine + StackTrace;
            }
            return str;
        }

        /// <summary>
        /// The signed ErrorCode is reinterpreted as uint before conversion, so negative HRESULT
        /// values keep their bit pattern instead of failing a signed-to-unsigned range check.
        /// </summary>
        internal WICErrorCode WICErrorCode { get => (WICErrorCode)(uint)ErrorCode; }
    }
}
