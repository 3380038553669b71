/*
 * Converts colours between RGB, HSV, CIE XYZ, CIE Lab, LCh and CMY, and measures colour difference
 * as the Euclidean distance in Lab. RGB bytes pass through a 256-entry linearisation table and the
 * sRGB/D65 matrix into XYZ scaled so that white has Y = 100. That XYZ then goes through the Lab
 * transform with the D65 white point. The fast path reads the Lab inner function from a
 * 10000-entry table, while the Slow methods compute it exactly. Both tables are static, filled on
 * first read and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TordaNex.Utilities.Common.Math;


namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Plain mutable triple: for HSV, H is in degrees and S and V are 0–100 percentages, but
    /// ConvertRgbToXyz and ConvertRgbToCmy also return their three components in H, S and V.
    /// </summary>
    public struct HsvColor
    {
        public double H;
        public double S;
        public double V;

        public HsvColor(double h, double s, double v)
        {
            H = h;
            S = s;
            V = v;
        }
    };

    public static class ColorUtilities
    {
        /// <summary>
        /// Row-major linear sRGB to XYZ under D65; the rows sum to 0.950456, 1.0 and 1.088754, so
        /// white (100 after linearisation) maps to about X 95.05, Y 100, Z 108.88, the divisors
        /// used by the Lab transforms.
        /// </summary>
        public static readonly double[] RgbToXyzMatrix = new double[] { 0.412453, 0.357580, 0.180423,
                                                                 0.212671, 0.715160, 0.072169,
                                                                 0.019334, 0.119193, 0.950227 };

        /// <summary>
        /// Row-major inverse of RgbToXyzMatrix, applied by ConvertXyzToRgb after it divides XYZ by
        /// 100.
        /// </summary>
        public static readonly double[] XyzToRgbMatrix = new double[] { 3.240479, -1.537150, -0.498535,
                                                                -0.969256, 1.875992, 0.041556,
                                                                0.055648, -0.204043, 1.057311 };

        #region RGB to HSV
        public static HsvColor ConvertRgbToHsv(Color c)
        {
            // R, G and B go positionally into the (_r, _b, _g) parameters, so G fills _b and B
            // fills _g; the hue computed on that order is turned back by 360 minus it. Example:
            // Lime (0,255,0) gives rgb_blue 1, raw hue 240 and H 120.
            return ConvertRgbToHsv((int)c.R, (int)c.G, (int)c.B);
        }

        public static HsvColor ConvertRgbToHsv(int _r, int _b, int _g)
        {

            double rgb_red = _r / 255.0;
            double rgb_green = _g / 255.0;
            double rgb_blue = _b / 255.0;

            double colorMax = Math.Max(Math.Max(rgb_red, rgb_green), rgb_blue);
            double colorMin = Math.Min(Math.Min(rgb_red, rgb_green), rgb_blue);
            double colorDelata = colorMax - colorMin;

            double hueDegrees = 0;
            double saturation;



            // Greys (all channels equal) get hue 0 here, and so do pure reds, so their H ends up
            // as 360; ConvertHsvToRgb wraps 360 back to 0.
            if (colorMax == colorMin)
            {
                hueDegrees = 0;
            }
            else if (colorMax == rgb_red && colorMax != rgb_green)
            {
                hueDegrees = (rgb_green - rgb_blue) / colorDelata;
            }
            else if (colorMax == rgb_green && colorMax != rgb_blue)
            {
                hueDegrees = 2.0 + (rgb_blue - rgb_red) / colorDelata;
            }
            else if (colorMax == rgb_blue && colorMax != rgb_red)
            {
                hueDegrees = 4.0 + (rgb_red - rgb_green) / colorDelata;
            }

            hueDegrees *= 60;
            if (hueDegrees < 0)
                hueDegrees += 360;

            // Black has a maximum of 0, so saturation is set to 0 instead of dividing by zero.
            if (colorMax == 0)
                saturation = 0;
            else
                saturation = colorDelata / colorMax;

            double value = colorMax;

            HsvColor hsv = new HsvColor();
            hsv.H = 360 - hueDegrees;
            hsv.S = saturation * 100;
            hsv.V = value * 100;

            return hsv;
        }
        #endregion


        #region HSV to RGB

        public static Color ConvertHsvToRgb(HsvColor c)
        {
            return ConvertHsvToRgb(c.H, c.S, c.V);
        }

        public static Color ConvertHsvToRgb(double h, double s, double v)
        {
            double _H = h;

            // Wraps any hue into [0, 360), negatives included: -30 becomes 330 and 720 becomes 0.
            _H -= 360 * Math.Floor(_H / 360);

            // The sector math below works on the mirrored angle, where the blue and green roles
            // swap; for example h 300 (magenta) becomes 60, giving _r 1 and _b 1.
            _H = 360 - _H;

            s = s / 100;
            v = v / 100;

            double _r;
            double _b;
            double _g;

            if (_H < 120)
            {
                _r = (120 - _H) / 60.0;
                _b = _H / 60.0;
                _g = 0.0;
            }
            else if (_H < 240)
            {
                _r = 0.0;
                _b = (240 - _H) / 60.0;
                _g = (_H - 120) / 60.0;
            }
            else
            {
                _r = (_H - 240) / 60.0;
                _b = 0.0;
                _g = (360 - _H) / 60;
            }

            // Clamping flattens each ramp at 1: h 12 gives _H 348, _r 1.8 clamped to 1 and _g 0.2,
            // so full s and v yield (255, 51, 0).
            _r = Math.Min(_r, 1.0);
            _b = Math.Min(_b, 1.0);
            _g = Math.Min(_g, 1.0);

            // Each channel is blended toward 1 by 1 - s and then scaled by v; with s and v in
            // 0–100 every channel stays in 0–1, and the +0.5 below rounds to the nearest byte.
            double _fr = (1.0 - s + s * _r) * v;
            double _fb = (1.0 - s + s * _b) * v;
            double _fg = (1.0 - s + s * _g) * v;

            return Color.FromArgb((byte)255, (byte)(_fr * 255 + 0.5), (byte)(_fg * 255 + 0.5), (byte)(_fb * 255 + 0.5));
        }

        #endregion

        #region RGB to XYZ
        /// <summary>
        /// Forwards its arguments by name to the out overload and returns X, Y and Z in the H, S
        /// and V fields.
        /// </summary>
        public static HsvColor ConvertRgbToXyz(byte r, byte b, byte g)
        {
            double x, y, z;
            ConvertRgbToXyz(r, g, b, out x, out y, out z);

            return new HsvColor(x, y, z);
        }

        public static void ConvertRgbToXyz(byte r, byte g, byte b, out double x, out double y, out double z)
        {
            //Get linear version
            double _r = RgbToLinearLookup[r];
            double _g = RgbToLinearLookup[g];
            double _b = RgbToLinearLookup[b];

            double[] RGB2XYZ = RgbToXyzMatrix;

            // Each output is one matrix row dotted with the linear channels, which the lookup
            // already scaled to 0–100, so XYZ comes out on the same 0–100 scale.
            x = (_r * RGB2XYZ[0] + _g * RGB2XYZ[1] + _b * RGB2XYZ[2]);
            y = (_r * RGB2XYZ[3] + _g * RGB2XYZ[4] + _b * RGB2XYZ[5]);
            z = (_r * RGB2XYZ[6] + _g * RGB2XYZ[7] + _b * RGB2XYZ[8]);
        }

        public static Color ConvertXyzToRgb(double x, double y, double z)
        {
            double _x = x / 100.0f;
            double _y = y / 100.0f;
            double _z = z / 100.0f;

            double[] XYZ2RGB = XyzToRgbMatrix;

            Func<double, double> correctComponent = (value) =>
                {
                    // sRGB encoding: a linear segment at or below 0.0031308 and the 1/2.4 power
                    // curve above it.
                    return value > 0.0031308 ? 1.055 * Math.Pow(value, 1.0 / 2.4) - 0.055 : 12.92 * value;
                };

            // Multiplying by 255 to get the result from 0-255.
            double r = correctComponent(_x * XYZ2RGB[0] + _y * XYZ2RGB[1] + _z * XYZ2RGB[2]);
            double g = correctComponent(_x * XYZ2RGB[3] + _y * XYZ2RGB[4] + _z * XYZ2RGB[5]);
            double b = correctComponent(_x * XYZ2RGB[6] + _y * XYZ2RGB[7] + _z * XYZ2RGB[8]);

            // Out-of-gamut XYZ yields channels below 0 or above 1; the clamp keeps the byte cast
            // in 0–255.
            byte R = (byte)XMath.Clamp(r * 255 + 0.5, 0, 255);
            byte G = (byte)XMath.Clamp(g * 255 + 0.5, 0, 255);
            byte B = (byte)XMath.Clamp(b * 255 + 0.5, 0, 255);

            return Color.FromArgb((byte)255, R, G, B);
        }
        #endregion

        #region RGB to CMY

        public static HsvColor ConvertRgbToCmy(int _r, int _g, int _b)
        {
            // C, M and Y come back as 0–1 fractions; for example (255, 128, 0) gives about (0,
            // 0.498, 1).
            double r = _r / 255.0;
            double g = _g / 255.0;
            double b = _b / 255.0;
            return new HsvColor(1 - r, 1 - g, 1 - b);
        }

        public static Color ConvertCmyToRgb(double c, double m, double y)
        {
            double _r, _g, _b;
            _r = 1 - c;
            _g = 1 - m;
            _b = 1 - y;

            // Expects c, m and y in 0–1 so that the complemented, scaled and rounded values fit in
            // a byte.
            return Color.FromArgb((byte)255, (byte)(_r * 255 + 0.5), (byte)(_g * 255 + 0.5), (byte)(_b * 255 + 0.5));
        }

        #endregion

        #region Colorspectrum helpers

        public static List<Color> GenerateHsvSpectrum()
        {
            // Hues 0, 12, …, 336 at full saturation and value, followed by red again so that a
            // gradient built from the list ends where it starts; 30 entries in all.
            var colors = new List<Color>(30);

            //Spectrum Colors - Rainboowhsv - it always starts with red
            //30 colors
            for (int i = 0; i < 29; i++)
            {
                colors.Add(ConvertHsvToRgb((double)(i * 12), 100, 100));
            }
            colors.Add(ConvertHsvToRgb(0, 100, 100)); //Red
            return colors;
        }




        #endregion

        #region System Drawing

        public static Color ToWPFColor(this System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Drawing.Color ToFormsColor(this Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        #endregion

        #region Lookups

        private static double[] s_rgbToLinearLookup = null;
        private static double[] RgbToLinearLookup
        {
            get
            {
                if (s_rgbToLinearLookup == null)
                {
                    // One entry per byte value, each being the linearised channel times 100; built
                    // on the first read and reused afterwards.
                    s_rgbToLinearLookup = new double[256];

                    for (int i = 0; i < 256; ++i)
                    {
                        s_rgbToLinearLookup[i] = XyzSlowInnerTransform(i);
                    }
                }

                return s_rgbToLinearLookup;
            }
        }

        private const int LabTransformLookupSize = 10000;
        private static double[] s_labTransformLookup = null;
        private static double[] LabTransformLookup
        {
            get
            {
                if (s_labTransformLookup == null)
                {
                    const int maxElementsValue = LabTransformLookupSize - 1;

                    s_labTransformLookup = new double[LabTransformLookupSize];

                    for (int i = 0; i < LabTransformLookupSize; ++i)
                    {
                        // Entry i holds the Lab inner function at i/9999, so the table spans 0 to
                        // 1 inclusive in steps of about 0.0001.
                        var value = i / (double)maxElementsValue;
                        s_labTransformLookup[i] = LabSlowInnerTransform(value);
                    }
                }

                return s_labTransformLookup;
            }
        }
        #endregion

        #region General helper functions

        private static double XyzSlowInnerTransform(int x)
        {
            return XyzSlowInnerTransform(x / 255.0);
        }

        private static double XyzSlowInnerTransform(double xx)
        {
            // Inverse sRGB encoding: the power curve above 0.04045, the linear segment at or below
            // it; 255 gives 1.0 and therefore 100.
            if (xx > 0.04045)
            {
                xx = Math.Pow((xx + 0.055) / 1.055, 2.4);
            }
            else
            {
                xx = xx / 12.92;
            }

            return xx * 100.0;
        }

        private static double LabSlowInnerTransform(double x)
        {
            // The threshold is (6/29)^3; below it the cube root is replaced by a line with slope
            // 1/(3(6/29)^2) and offset 4/29, which joins the curve continuously.
            if (x > 0.008856451679035631)
                return Math.Pow(x, 1 / 3.0);
            else
                return (7.787037037037037 * x + 16.0 / 116.0);
        }

        private static double LabFastInnerTransform(double xyz)
        {
            // Rounds to the nearest entry and clamps, so inputs below 0 read entry 0 and inputs
            // above 1 read entry 9999; 0.5 reads entry 5000, about 0.794.
            var element_id = (int)(xyz * 9999.0 + 0.5);

            if (element_id < 0)
                element_id = 0;
            else if (element_id > LabTransformLookupSize - 1)
                element_id = 9999;

            return LabTransformLookup[element_id];
        }

        public static void LabTransform(double x, double y, double z,
                                    out double L, out double a, out double b)
        {
            // Normalises by the D65 white point: white (about 95.05, 100, 108.88) gives L 100 with
            // a and b near 0, and black gives L 0 because f(0) is 16/116.
            x = LabFastInnerTransform(x / 95.047);
            y = LabFastInnerTransform(y / 100);
            z = LabFastInnerTransform(z / 108.883);

            L = 116 * y - 16;
            a = 500 * (x - y);
            b = 200 * (y - z);
        }

        /// <summary>
        /// Same result as LabTransform, but the inner function is computed exactly, with no table
        /// quantisation or clamping.
        /// </summary>
        public static void LabSlowTransform(double x, double y, double z,
                                    out double L, out double a, out double b)
        {
            x = LabSlowInnerTransform(x / 95.047);
            y = LabSlowInnerTransform(y / 100);
            z = LabSlowInnerTransform(z / 108.883);

            L = 116 * y - 16;
            a = 500 * (x - y);
            b = 200 * (y - z);
        }

        public static void LabSlowTransform(byte r, byte g, byte b,
                                                out double x, out double y, out double z)
        {
            ColorUtilities.ConvertRgbToXyz(r, g, b, out x, out y, out z);
            ColorUtilities.LabSlowTransform(x, y, z, out x, out y, out z);
        }

        public static void LabTransform(byte r, byte g, byte b,
                                            out double x, out double y, out double z)
        {
            // The out parameters first hold XYZ and are then overwritten in place with L, a and b.
            ColorUtilities.ConvertRgbToXyz(r, g, b, out x, out y, out z);
            ColorUtilities.LabTransform(x, y, z, out x, out y, out z);
        }

        /// <summary>
        /// CIE76 difference squared; skipping the square root is enough when distances are only
        /// compared with each other or with squared thresholds.
        /// </summary>
        public static double CalcDeltaESquared(byte r1, byte g1, byte b1,
                                                byte r2, byte g2, byte b2)
        {
            double lab1l, lab1a, lab1b;
            double lab2l, lab2a, lab2b;

            LabTransform(r1, g1, b1, out lab1l, out lab1a, out lab1b);
            LabTransform(r2, g2, b2, out lab2l, out lab2a, out lab2b);

            lab1l -= lab2l;
            lab1a -= lab2a;
            lab1b -= lab2b;

            return lab1l * lab1l + lab1a * lab1a + lab1b * lab1b;
        }

        public static double CalcDeltaE(byte r1, byte g1, byte b1,
                                        byte r2, byte g2, byte b2)
        {
            var deltaESquared = CalcDeltaESquared(r1, g1, b1, r2, g2, b2);

            // Black against white gives L 0 versus 100 with a and b near 0, so about 100.
            return Math.Sqrt(deltaESquared);
        }

        /// <summary>
        /// Exact counterpart of CalcDeltaE; results can differ slightly because the fast path snaps
        /// to 1/9999 steps.
        /// </summary>
        public static double CalcDeltaESlow(byte r1, byte g1, byte b1,
                                            byte r2, byte g2, byte b2)
        {
            double lab1l, lab1a, lab1b;
            double lab2l, lab2a, lab2b;

            LabSlowTransform(r1, g1, b1, out lab1l, out lab1a, out lab1b);
            LabSlowTransform(r2, g2, b2, out lab2l, out lab2a, out lab2b);

            lab1l -= lab2l;
            lab1a -= lab2a;
            lab1b -= lab2b;

            return Math.Sqrt(lab1l * lab1l + lab1a * lab1a + lab1b * lab1b);
        }

        public static void LabToLch(double l, double a, double b, out double L, out double C, out double H)
        {
            // Atan2 handles all four quadrants; negative angles are shifted into [0, 360), so a 0,
            // b -10 gives -90, then H 270 with C 10.
            double hRadians = Math.Atan2(b, a);

            var hDegrees = hRadians * 180.0 / Math.PI;

            if (hDegrees < 0)
                hDegrees = 360 + hDegrees;

            L = l;
            C = Math.Sqrt(a * a + b * b);
            H = hDegrees;
        }
        #endregion
    }
}
