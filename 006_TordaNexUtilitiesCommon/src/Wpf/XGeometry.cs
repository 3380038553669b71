using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TordaNex.Utilities.Common.Wpf
{
  using Geometry = System.Windows.Media.Geometry;
    /// <summary>
    /// Extension class for <see cref="Geometry"/> type.
    /// </summary>
    public static class XGeometry
    {        
        /// <summary>
        /// Guards the lazy initialisation of s_dip and its flag, and also lets the setter override
        /// it.
        /// </summary>
        private static readonly object g_dipLock = new object();
        private static double s_dip;
        private static bool s_dipInitialized;

        /// <summary>
        /// Tries to scale the given geometry. This method is safe against nulls and zero scale factors. (It won't throw <see cref="DivideByZeroException"/>.)
        /// </summary>
        /// <param name="geom">The geometry to scale.</param>
        /// <param name="scale">The scale factor.</param>
        /// <returns>The scaled <paramref name="geom"/>.</returns>
        public static Geometry? Scale(this Geometry? geom, double scale)
        {
            // Uniform scaling; a factor of 1 returns the same instance and a factor of 0 returns
            // null.
            return geom.Scale(scale, scale);
        }

        /// <summary>
        /// Tries to scale the given geometry. This method is safe against nulls and zero scale factors. (It won't throw <see cref="DivideByZeroException"/>.)
        /// </summary>
        /// <param name="geom">The geometry to scale.</param>
        /// <param name="scaleX">The x-scale factor.</param>
        /// <param name="scaleY">The y-scale factor.</param>
        /// <returns>The scaled <paramref name="geom"/>.</returns>
        public static Geometry? Scale(this Geometry? geom, double scaleX, double scaleY)
        {
            // Keep the caller unaware, if geometry is null or scale is invalid (avoid exceptions.)
            if (geom == null || scaleX == 0 || scaleY == 0)
                return null;

            // Scaling will not do anything, if both scales are 1.
            if (scaleX != 1 || scaleY != 1)
                geom = Geometry.Combine(Geometry.Empty, geom, GeometryCombineMode.Union, new ScaleTransform(scaleX, scaleY));
            // The Combine path produces a new PathGeometry, so the input is never modified; with
            // both factors 1 the same instance is returned.
            return geom;
        }

        /// <summary>
        /// Translates the given <paramref name="geom"/> by the given <paramref name="shift"/>.
        /// </summary>
        /// <param name="geom">The geometry to translate.</param>
        /// <param name="shift">The translation fragment.</param>
        /// <returns>The translated <paramref name="geom"/>.</returns>
        public static Geometry? Translate(this Geometry? geom, Vector shift)
        {
            return geom.Translate(shift.X, shift.Y);
        }

        /// <summary>
        /// Translates the given <paramref name="geom"/> by the given <paramref name="x"/> and <paramref name="y"/> values.
        /// </summary>
        /// <param name="geom">The geometry to translate.</param>
        /// <param name="x">The horizontal translation.</param>
        /// <param name="y">The vertical translation.</param>
        /// <returns>The translated <paramref name="geom"/>.</returns>
        public static Geometry? Translate(this Geometry? geom, double x, double y)
        {
            // A zero shift returns the input instance itself, so callers must not rely on always
            // getting a copy.
            if (geom == null || x == 0 && y == 0)
                return geom;

            // Combining with Geometry.Empty bakes the transform into new path data instead of
            // setting the Transform property, which would fail on a frozen input.
            geom = Geometry.Combine(Geometry.Empty, geom, GeometryCombineMode.Union, new TranslateTransform(x, y));
            return geom;
        }

        /// <summary>
        /// Gets or sets the DPI during the creation of <see cref="BitmapFrame"/> s.
        /// This parameter should be set before using any WPF bitmaps!
        /// </summary>
        public static double DefaultPixelsPerDip
        {
            get
            {
                // Double-checked lock: the first check skips the lock once a value exists, and the
                // second stops two threads from both creating a GlyphRun.
                if (!s_dipInitialized)
                    lock (g_dipLock)
                        if (!s_dipInitialized)
                        {
                            // A throwaway GlyphRun supplies the default PixelsPerDip; this runs
                            // only when no value has been set before the first read.
                            s_dip = new GlyphRun().PixelsPerDip;
                            s_dipInitialized = true;
                        }
                return s_dip;
            }
            set
            {
                lock (g_dipLock)
                {
                    // An explicit value marks the field as initialised, so a later read never
                    // replaces it with the GlyphRun default.
                    s_dip = value;
                    s_dipInitialized = true;
                }
            }
        }
    }
}
