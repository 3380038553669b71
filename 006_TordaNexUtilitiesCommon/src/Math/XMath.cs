/*
 * Numeric helpers used across the library: minimum and maximum over argument lists, generic
 * clamping of single values and lists in place, degree and radian conversion, a modulo whose
 * result follows the divisor's sign, in-place float array operations, power-based bias and gain
 * curves with 256-entry byte lookup tables, range partitioning and significant-digit rounding.
 * Partitionate is the piece the threading helpers depend on: given a count, a partition index and
 * a partition total, it returns a contiguous slice, and all slices together cover the range
 * without gaps or overlap. Gain is built from Bias, and the lookup builders call the ranged Bias
 * and Gain overloads once per byte value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordaNex.Utilities.Common.Math
{
    /// <summary>
    /// Contains some methods and operators for fast math.
    /// </summary>
    public static class XMath
    {
        #region Min and Max

        /// <summary>
        /// An arbitrary comparison parameter, which indicates which epsilon is used
        /// for comparing floating point types.
        /// </summary>
        public const double DefaultEps = 0.00001;

        #region double

        /// <summary>
        /// Returns the maximum out of some given doubles.
        /// </summary>
        /// <param name="x">First double value.</param>
        /// <param name="values">Any other double values.</param>
        /// <returns>The maximum, according to the <see cref="double.CompareTo(double)"/> method.</returns>
        public static double Max(double x, params double[] values)
        {
            // x is appended to the params array and LINQ's Max scans the whole sequence. With no
            // extra arguments, values is an empty array and x is returned.
            return values.Concat(new double[] { x }).Max();
        }

        /// <summary>
        /// Returns the maximum out of the given doubles. However, this 
        /// is calculated with the absolutes of the given values.
        /// </summary>
        /// <param name="x">First double value.</param>
        /// <param name="values">Any other double values.</param>
        /// <returns>The maximum according to the <see cref="double.CompareTo(double)"/> method.</returns>
        public static double MaxAbs(double x, params double[] values)
        {
            // Every argument is made absolute before the scan, so MaxAbs(-5, 3) returns 5, not -5.
            return values.Select<double, double>(System.Math.Abs).Concat(new double[] { System.Math.Abs(x) }).Max();
        }

        /// <summary>
        /// Returns the minimum out of the given doubles.
        /// </summary>
        /// <param name="x">First double value.</param>
        /// <param name="values">Any other double values.</param>
        /// <returns>The minimum according to the <see cref="double.CompareTo(double)"/> method.</returns>
        public static double Min(double x, params double[] values)
        {
            // With no extra arguments the result is x; a null params array makes Concat throw.
            return values.Concat(new double[] { x }).Min();
        }

        /// <summary>
        /// Returns the minimum out of the given doubles and provides
        /// the parameter index.
        /// </summary>
        /// <param name="i">0-based index of minimum value in <paramref name="values"/> or zero if <paramref name="x"/> is minimum</param>
        /// <param name="x">First double value.</param>
        /// <param name="values">Any other double values.</param>
        /// <returns>The minimum according to the <see cref="double.CompareTo(double)"/> method.</returns>
        public static double Min(out int i, double x, params double[] values)
        {
            // j counts the position within values starting at 1, so i ends as 0 when x stays the
            // minimum and as the 0-based index in values plus one otherwise. For example, Min(out
            // i, 5, 3, 1) returns 1 with i = 2.
            int j = 0;
            i = 0;
            foreach (var v in values)
            {
                // The scan stops as soon as the running minimum is exactly zero, and i keeps the
                // position reached so far.
                if (x == 0)
                {
                    break;
                }
                j++;
                // The comparison is strict, so on ties the earliest position wins and i is not
                // moved.
                if (x > v)
                {
                    x = v;
                    i = j;
                }
            }
            return x;
        }

        /// <summary>
        /// Returns the minimum out of the given double values. Note
        /// that this is calculated using the absolute values of the
        /// parameters, not the initial ones.
        /// </summary>
        /// <param name="x">First double value.</param>
        /// <param name="values">Any other double values.</param>
        /// <returns>The minimum.</returns>
        public static double MinAbs(double x, params double[] values)
        {
            // The running minimum starts as |x| and only shrinks. Once it reaches 0 no absolute
            // value can be smaller, so the loop below stops early.
            x = System.Math.Abs(x);
            foreach (var v_init in values)
            {
                if (x == 0)
                {
                    break;
                }
                var v = System.Math.Abs(v_init);
                if (x > v)
                {
                    x = v;
                }
            }
            return x;
        }

        #endregion

        #region int

        /// <summary>
        /// Returns the maximum out of some given ints.
        /// </summary>
        /// <param name="x">First int value.</param>
        /// <param name="values">Any other int value.</param>
        /// <returns>The maximum, according to the <see cref="int.CompareTo(int)"/> method.</returns>
        public static int Max(int x, params int[] values)
        {
            return values.Concat(new int[] { x }).Max();
        }

        /// <summary>
        /// Returns the maximum out of the given ints. However, this 
        /// is calculated with the absolutes of the given values.
        /// </summary>
        /// <param name="x">First int value.</param>
        /// <param name="values">Any other int values.</param>
        /// <returns>The maximum according to the <see cref="int.CompareTo(int)"/> method.</returns>
        public static int MaxAbs(int x, params int[] values)
        {
            // Math.Abs throws OverflowException for int.MinValue, so that argument cannot be used
            // here or in MinAbs.
            return values.Select<int, int>(System.Math.Abs).Concat(new int[] { System.Math.Abs(x) }).Max();
        }

        /// <summary>
        /// Returns the minimum out of the given ints.
        /// </summary>
        /// <param name="x">First int value.</param>
        /// <param name="values">Any other int values.</param>
        /// <returns>The minimum according to the <see cref="int.CompareTo(int)"/> method.</returns>
        public static int Min(int x, params int[] values)
        {
            return values.Concat(new int[] { x }).Min();
        }

        /// <summary>
        /// Returns the minimum out of the given ints. However, this 
        /// is calculated with the absolutes of the given values.
        /// </summary>
        /// <param name="x">First int value.</param>
        /// <param name="values">Any other int values.</param>
        /// <returns>The minimum according to the <see cref="int.CompareTo(int)"/> method.</returns>
        public static int MinAbs(int x, params int[] values)
        {
            // Same early exit at zero as the double version; MinAbs(-4, 7, -2) returns 2.
            x = System.Math.Abs(x);
            foreach (var v_init in values)
            {
                if (x == 0)
                    break;
                var v = System.Math.Abs(v_init);
                if (x > v)
                    x = v;
            }
            return x;
        }
        #endregion

        #region Generic Min and Max

        /// <summary>
        /// Returns x if it is smaller than or equal to <paramref name="max"/>, otherwise <paramref name="max"/> are returned. Note: the method <paramref name="max"/> does not necessarily require max to be larger than min. For this variant use <see cref="XMath.SafeClamp{T}(T, T, T)"/> instead
        /// </summary>
        /// <typeparam name="T">The comparable type</typeparam>
        /// <param name="x">The value</param>
        /// <param name="min">The minimum</param>
        /// <param name="max">The maximum</param>
        /// <returns>The clamped value</returns>
        public static T Clamp<T>(this T x, T min, T max) where T : IComparable<T> 
            => x.CompareTo(max) < 0 ? (x.CompareTo(min) > 0 ? x : min) : max;

        /// <summary>
        /// Clamps the given list of doubles to the given range.
        /// </summary>
        /// <typeparam name="T">The comparable type</typeparam>
        /// <param name="x">The list of doubles.</param>
        /// <param name="min">The minimal value.</param>
        /// <param name="max">The maximal value.</param>
        public static void Clamp<T>(this IList<T> x, T min, T max) where T : IComparable<T>
        {
            if (x == null)
            {
                return;
            }
            // The count is read once, so the list must not change size during the loop; elements
            // are replaced through the indexer.
            int capacity = x.Count;
            for (int i = 0; i < capacity; i++)
            {
                // Clamp first tests against max and only then against min. With min 0 and max 10,
                // -3 gives 0 and 12 gives 10. If min is larger than max, any x not below max comes
                // back as max, and any x below it comes back as min.
                x[i] = Clamp(x[i], min, max);
            }
        }

        /// <summary>
        /// Like <see cref="XMath.Clamp{T}(T, T, T)"/> but ensures that the minimum is actually smaller than the maximum. If this is not the case min and max will be inverted.
        /// </summary>
        /// <typeparam name="T">The comparable type</typeparam>
        /// <param name="x">The value</param>
        /// <param name="min">The minimum</param>
        /// <param name="max">The maximum</param>
        /// <returns>The clamped value</returns>
        public static T SafeClamp<T>(this T x, T min, T max) where T : IComparable<T> => min.CompareTo(max) >= 0 ? Clamp(x, max, min) : Clamp(x, min, max);

        /// <summary>
        /// Like in <see cref="XMath.Clamp{T}(IList{T}, T, T)"/> but ensures that the minimum is actually smaller than the maximum. If this is not the case min and max will be inverted.
        /// </summary>
        /// <typeparam name="T">The comparable type</typeparam>
        /// <param name="x">The list of doubles.</param>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        public static void SafeClamp<T>(this IList<T> x, T min, T max) where T : IComparable<T>
        {
            if (x == null)
            {
                return;
            }
            // Equal bounds take the swapped branch, which gives the same result. For min 10 and
            // max 0, clamping uses 0 to 10, so 12 becomes 10.
            if (min.CompareTo(max) < 0)
            {
                Clamp(x, min, max);
            }
            else
            {
                Clamp(x, max, min);
            }
        }

        #endregion

        #endregion

        #region Degree and Radiants

        /// <summary>
        /// Converts radiants to degrees.
        /// </summary>
        /// <param name="radiant">The radiant you want to convert to degree.</param>
        /// <returns>The degree to the given radiant.</returns>
        public static double RadToDeg(this double radiant)
        {
            // Dividing by PI before multiplying by 180 gives, for example, PI/2 as 90.
            return radiant / System.Math.PI * 180.0;
        }

        /// <summary>
        /// Converts degrees to radiants.
        /// </summary>
        /// <param name="degree">The degree you want to convert to radiant.</param>
        /// <returns>The radiant to the given degree.</returns>
        public static double DegToRad(this double degree)
        {
            return degree / 180.0 * System.Math.PI;
        }

        #endregion

        #region SignSafeMod

        /// <summary>
        /// Unlike the C# <see cref="int"/>s' <see cref="int.operator%(int, int)"/> this method
        /// also returns a result that is greater or equals zero even of x is negative.
        /// </summary>
        /// <param name="x">The dividend.</param>
        /// <param name="y">The divisor.</param>
        /// <returns>x mod y</returns>
        public static int SignSafeMod(int x, int y)
        {
            // C#'s % keeps the dividend's sign, so -7 % 3 is -1.
            x %= y;
            // When the remainder's sign differs from the divisor's, one divisor is added. -7 mod 3
            // becomes -1 + 3 = 2, and 7 mod -3 becomes 1 - 3 = -2, so the result follows the
            // divisor's sign. A zero remainder stays 0.
            if (x != 0 && System.Math.Sign(x) != System.Math.Sign(y))
            {
                x += y;
            }
            return x;
        }

        /// <summary>
        /// Unlike the C# <see cref="double"/>s' <see cref="double.operator %(double, double)"/> this method
        /// also returns a result that is greater or equals zero even of x is negative.
        /// </summary>
        /// <param name="x">The dividend.</param>
        /// <param name="y">The divisor.</param>
        /// <returns>x mod y</returns>
        public static double SignSafeMod(double x, double y)
        {
            // The double version uses the same sign rule. -90 mod 360 gives -90, and then 270
            // after the correction below.
            x %= y;
            if (x != 0 && System.Math.Sign(x) != System.Math.Sign(y))
            {
                x += y;
            }
            return x;
        }

        #endregion

        #region AngleNormalize

        /// <summary>
        /// Normalizes a degree angle.
        /// </summary>
        /// <param name="degree">The degree angle.</param>
        /// <returns>The normalized angle.</returns>
        public static double NormalizeAngleDeg(this double degree)
        {
            // With a divisor of 360 the result lies in [0, 360): 720 gives 0, -90 gives 270 and
            // 370 gives 10.
            return SignSafeMod(degree, 360);
        }

        /// <summary>
        /// Normalizes a radiant angle.
        /// </summary>
        /// <param name="radiant">The radiant angle.</param>
        /// <returns>The normalized angle.</returns>
        public static double NormalizeAngleRad(this double radiant)
        {
            // Same rule with 2·PI, so -PI/2 becomes 3·PI/2.
            return SignSafeMod(radiant, 2 * System.Math.PI);
        }

        #endregion

        #region Float Arrays

        /// <summary>
        /// Multiplies an array's elements by the given factor.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="factor">The factor.</param>
        public static void Mul(this IList<float> array, float factor)
        {
            if (array == null)
            {
                return;
            }
            // Elements are scaled in place through the indexer, so the caller's list itself
            // changes and a read-only list throws.
            int n = array.Count;
            for (int i = 0; i < n; i++)
            {
                array[i] *= factor;
            }
        }

        /// <summary>
        /// Multiplies an array's elements by the given factor.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="factor">The factor.</param>
        public static void Mul(this IList<double> array, double factor)
        {
            if (array == null)
            {
                return;
            }
            int n = array.Count;
            for (int i = 0; i < n; i++)
            {
                array[i] *= factor;
            }
        }

        /// <summary>
        /// Assures that all array elements sum up to destSum. 
        /// The last element is the error term.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="destSum">The expected total sum.</param>
        public static void NormalizeSum(this IList<float> array, float destSum)
        {
            if (array == null || array.Count == 0)
            {
                return;
            }
            // The list is scaled in place by destSum divided by the current sum, so, for example,
            // {1, 1, 2} with destSum 1 becomes {0.25, 0.25, 0.5}.
            var sum = array.Sum();
            float factor = destSum / sum;
            Mul(array, factor);
            // Float rounding in the scaled elements can make their sum miss destSum slightly; the
            // leftover is added to the last element so the total matches destSum as closely as
            // float arithmetic allows.
            array[array.Count - 1] += destSum - array.Sum();
        }

        /// <summary>
        /// Sets the array's members to its reciprocal values.
        /// </summary>
        /// <param name="array">The array.</param>
        public static void Reciprocal(this IList<float> array)
        {
            if (array == null)
            {
                return;
            }
            int n = array.Count;
            for (int i = 0; i < n; i++)
            {
                // Each element is replaced in place; a zero element becomes positive or negative
                // infinity by float division.
                array[i] = 1f / array[i];
            }
        }
        #endregion

        #region Bias & Gain

        /// <summary>
        /// Perform a power bias for the given value x between minX and maxX. 
        /// </summary>
        /// <param name="x"> The value. x is clamped to [minX; maxY]</param>
        /// <param name="minX">The minimal x that is valid.</param>
        /// <param name="maxX">The maximal x that is valid.</param>
        /// <param name="minY">The minimal value that is valid.</param>
        /// <param name="maxY">The maximal value that is valid.</param>
        /// <param name="bias">The bias in [0, inf). If it is 1, no bias will be performed. If it lower than 1, colors will be darken and conversely.</param>
        /// <returns>The bias for the given x.</returns>
        public static double Bias(double x, double minX, double maxX, double minY, double maxY, double bias) => Bias((x - minX) / (maxX - minX), bias) * (maxY - minY) + minY;

        /// <summary>
        /// Perform a power bias for the given value x between 0 and 1. 
        /// </summary>
        /// <param name="x"> The value. x is clamped to [0; 1]</param>
        /// <param name="bias">The bias in [0, inf). If it is 1, no bias will be performed. If it lower than 1, colors will be darken and conversely.</param>
        /// <returns>The bias for the given x.</returns>
        public static double Bias(double x, double bias)
        {
            // Out-of-range inputs saturate at 0 or 1. A NaN input compares below every value, so
            // Clamp turns it into 0.
            x = Clamp(x, 0, 1);

            // The exponent log(bias)/log(0.5) makes the curve pass through (0.5, bias). Bias 0.5
            // gives exponent 1, so output equals input. Bias 0.25 gives exponent 2, so 0.5 maps to
            // 0.25, and bias values above 0.5 lift the curve.
            return System.Math.Pow(x, System.Math.Log(bias) / System.Math.Log(0.5));
        }

        /// <summary>
        /// Performs a power bias for values from 0 to 255; This uses a lookup table for faster performance.
        /// </summary>
        /// <param name="x">The input domain. Only [0;255] will be considered.</param>
        /// <param name="bias">The bias in [0, inf). If it is 1, no bias will be performed. If it lower than 1, colors will be darken and conversely.</param>
        /// <returns>A lookup table, to speed up calculations.</returns>
        public static byte[] BiasLookup(double x, double bias)
        {
            byte[] lookup = new byte[256];

            for (int i = 0; i < 256; i++)
            {
                // Each index i is mapped from 0..255 onto 0..1, bent by Bias, scaled back, rounded
                // and limited to 0..255 before the byte cast, so the cast cannot wrap. With bias
                // 0.25, i = 128 gives (128/255)^2 * 255 ≈ 64.25, stored as 64.
                lookup[i] = (byte)System.Math.Max(0, System.Math.Min(255, (int)System.Math.Round(Bias(i, 0, 255, 0, 255, bias))));
            }

            return lookup;
        }

        /// <summary>
        /// Perform a power gain for the given value x between minX and maxX. 
        /// </summary>
        /// <param name="x"> The value.</param>
        /// <param name="minX">The minimal x that is valid.</param>
        /// <param name="maxX">The maximal x that is valid.</param>
        /// <param name="minY">The minimal value that is valid.</param>
        /// <param name="maxY">The maximal value that is valid.</param>
        /// <param name="gain">The gain in (0,1). If it is 1, no gain will be performed.</param>
        /// <returns>The gain for the given x.</returns>
        public static double Gain(double x, double minX, double maxX, double minY, double maxY, double gain) => Gain((x - minX) / (maxX - minX), gain) * (maxY - minY) + minY;

        /// <summary>
        /// Perform a power gain for the given value x between 0 and 1. 
        /// </summary>
        /// <param name="x"> The value. x is clamped to [0; 1]</param>
        /// <param name="gain">The gain in (0,1). If it is 1, no gain will be performed.</param>
        /// <returns>The gain for the given x.</returns>
        public static double Gain(double x, double gain)
        {
            x = Clamp(x, 0, 1);

            // Gain applies Bias to each half of the range and mirrors the upper half, so the curve
            // always passes through (0.5, 0.5), and gain 0.5 leaves values unchanged.
            if (x < 0.5)
            {
                // The lower half is stretched to 0..1, biased with 1 - gain and halved again. With
                // gain 0.25, x = 0.25 gives Bias(0.5, 0.75) / 2 = 0.375.
                return Bias(2 * x, 1 - gain) / 2;
            }
            else
            {
                // The upper half is the point mirror of the lower half around (0.5, 0.5), so with
                // gain 0.25, x = 0.75 gives 1 - 0.375 = 0.625.
                return 1 - Bias(2 - 2 * x, 1 - gain) / 2;
            }
        }

        /// <summary>
        /// Perform a power gain for values from 0 to 255; This uses a lookup table for faster performance.
        /// </summary>
        /// <param name="gain">The gain in (0,1). If it is 1, no gain will be performed.</param>
        /// <returns>A lookup table, to speed up calculations.</returns>
        public static byte[] GainLookup(double gain)
        {
            byte[] lookup = new byte[256];

            for (int i = 0; i < 256; i++)
            {
                // Same rounding and limiting as BiasLookup, so the table holds one byte for each
                // of the 256 input values.
                lookup[i] = (byte)System.Math.Max(0, System.Math.Min(255, (int)System.Math.Round(Gain(i, 0, 255, 0, 255, gain))));
            }

            return lookup;
        }

        #endregion

        #region Partitions

        /// <summary>
        /// Splits a range into parts with the given range. This can be used to parallelize processes.
        /// </summary>
        /// <param name="from">The start of the range to partitionate.</param>
        /// <param name="count">The count of the range to partitionate.</param>
        /// <param name="partition">The partition index to compute.</param>
        /// <param name="numPartitions">The total number of partitions.</param>
        /// <param name="start">The start of this partition, if it contains elements.</param>
        /// <param name="length">The length of this partition, if it contains elements.</param>
        /// <returns>False if this partition would not contain any element.</returns>
        public static bool Partitionate(int from, int count, int partition, int numPartitions, out int start, out int length)
        {
            // This overload partitions 0..count and then shifts the start by from; the length
            // stays the same, and empty partitions are not shifted.
            if (Partitionate(count, partition, numPartitions, out start, out length))
            {
                start += from;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits a range into parts with the given range. This can be used to parallelize processes.
        /// </summary>
        /// <param name="count">The count of the range to partitionate.</param>
        /// <param name="partition">The partition index to compute.</param>
        /// <param name="numPartitions">The total number of partitions.</param>
        /// <param name="start">The start of this partition, if it contains elements.</param>
        /// <param name="length">The length of this partition, if it contains elements.</param>
        /// <returns>False if this partition would not contain any element.</returns>
        public static bool Partitionate(int count, int partition, int numPartitions, out int start, out int length)
        {
            // A partition total of zero or less and a partition index outside 0..numPartitions-1
            // throw instead of returning false.
            if (numPartitions <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(numPartitions));
            }
            if (partition >= numPartitions || partition < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(partition));
            }
            // When there are fewer elements than partitions, each of the first count partitions
            // gets exactly one element and the rest are empty. With count 2 and 4 partitions,
            // partitions 0 and 1 get (0,1) and (1,1), while 2 and 3 return false with start and
            // length 0.
            if (count < numPartitions)
            {
                if (partition >= count)
                {
                    start = 0;
                    length = 0;
                    return false;
                }
                start = partition;
                length = 1;
            }
            else
            {
                // Start and end are floor(count·p/n), so lengths differ by at most one, the larger
                // slices come last, and consecutive partitions meet exactly. The product is formed
                // in long to avoid int overflow. With count 10 and 3 partitions: (0,3), (3,3),
                // (6,4).
                start = (int)((long)count * partition / numPartitions);
                var end = (int)((long)count * (partition + 1) / numPartitions);
                length = end - start;
            }
            return true;
        }

        /// <summary>
        /// Splits a range into parts with the given range. This can be used to parallelize processes.
        /// </summary>
        /// <param name="from">The start of the range to partitionate.</param>
        /// <param name="count">The count of the range to partitionate.</param>
        /// <param name="partition">The partition index to compute.</param>
        /// <param name="numPartitions">The total number of partitions.</param>
        /// <param name="start">The start of this partition, if it contains elements.</param>
        /// <param name="length">The length of this partition, if it contains elements.</param>
        /// <returns>False if this partition would not contain any element.</returns>
        public static bool Partitionate(long from, long count, long partition, long numPartitions, out long start, out long length)
        {
            if (Partitionate(count, partition, numPartitions, out start, out length))
            {
                start += from;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits a range into parts with the given range. This can be used to parallelize processes.
        /// </summary>
        /// <param name="count">The count of the range to partitionate.</param>
        /// <param name="partition">The partition index to compute.</param>
        /// <param name="numPartitions">The total number of partitions.</param>
        /// <param name="start">The start of this partition, if it contains elements.</param>
        /// <param name="length">The length of this partition, if it contains elements.</param>
        /// <returns>False if this partition would not contain any element.</returns>
        public static bool Partitionate(long count, long partition, long numPartitions, out long start, out long length)
        {
            if (numPartitions <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(numPartitions));
            }
            if (partition >= numPartitions || partition < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(partition));
            }
            if (count < numPartitions)
            {
                if (partition >= count)
                {
                    start = 0;
                    length = 0;
                    return false;
                }
                start = partition;
                length = 1;
            }
            else
            {
                // Same slicing as the int version, done directly in long arithmetic.
                start = count * partition / numPartitions;
                var end = count * (partition + 1) / numPartitions;
                length = end - start;
            }
            return true;
        }

        /// <summary>
        /// Splits a range into parts with the given range. This can be used to parallelize processes.
        /// </summary>
        /// <param name="from">The start of the range to partitionate.</param>
        /// <param name="count">The count of the range to partitionate.</param>
        /// <param name="partition">The partition index to compute.</param>
        /// <param name="numPartitions">The total number of partitions.</param>
        /// <param name="start">The start of this partition, if it contains elements.</param>
        /// <param name="length">The length of this partition, if it contains elements.</param>
        /// <returns>False if this partition would not contain any element.</returns>
        public static bool Partitionate(double from, double count, long partition, long numPartitions, out double start, out double length)
        {
            if (Partitionate(count, partition, numPartitions, out start, out length))
            {
                start += from;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits a range into parts with the given range. This can be used to parallelize processes.
        /// </summary>
        /// <param name="count">The count of the range to partitionate.</param>
        /// <param name="partition">The partition index to compute.</param>
        /// <param name="numPartitions">The total number of partitions.</param>
        /// <param name="start">The start of this partition, if it contains elements.</param>
        /// <param name="length">The length of this partition, if it contains elements.</param>
        /// <returns>False if this partition would not contain any element.</returns>
        public static bool Partitionate(double count, long partition, long numPartitions, out double start, out double length)
        {
            if (numPartitions <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(numPartitions));
            }
            if (partition >= numPartitions || partition < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(partition));
            }
            // The short-count branch compares a fractional count with whole partition indices, and
            // each partition below count gets start = partition and length 1.
            if (count < numPartitions)
            {
                if (partition >= count)
                {
                    start = 0;
                    length = 0;
                    return false;
                }
                start = partition;
                length = 1;
            }
            else
            {
                // With doubles there is no flooring, so slices are equal and fractional. A count
                // of 10 split 4 ways gives starts 0, 2.5, 5 and 7.5, each of length 2.5.
                start = count * partition / numPartitions;
                var end = count * (partition + 1) / numPartitions;
                length = end - start;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Rounds a value to its most significant digits
        /// </summary>
        /// <param name="value">The input value</param>
        /// <param name="digits">The number of most significant digits</param>
        /// <param name="maxDecimalPlaces">The maximum number of decimal places</param>
        /// <returns>The rounded value</returns>
        public static double RoundToMostSignificantDigits(this double value, int digits, int? maxDecimalPlaces = null)
        {
            // Zero, a non-finite value as judged by DoubleUtil.IsFinite, or a digit count of zero
            // or less returns the input unchanged.
            if (digits <= 0 || !DoubleUtil.IsFinite(value) || value == 0)
                return value;
            // Math.Round(double, int) accepts at most 15 digits, so larger requests are capped.
            if (digits > 15)
                digits = 15;
            // Negative values are rounded by their magnitude and the sign is put back, so rounding
            // is symmetric around zero.
            if (value < 0)
                return -RoundToMostSignificantDigits(-value, digits, maxDecimalPlaces);
            // The cast to int truncates toward zero; together with the increment for values of at
            // least 1, the division below scales the value into [0.1, 1). For example, 1234.5
            // gives 3, then 4, and 0.01234 gives -1.
            int significant_decimal_place = (int)System.Math.Log10(value);
            if (value >= 1)//we overestimate the places before the point but underestimate after the point so  an increase is needed for large values, e.g., 1e10
                ++significant_decimal_place;
            double pow = System.Math.Pow(10, significant_decimal_place);
            value /= pow;
            // digits now counts significant digits of the scaled value. 1234.5 with 2 digits
            // becomes 0.12345, then 0.12, then 1200, and 0.01234 becomes 0.1234, then 0.12, then
            // 0.012. Math.Round uses round-half-to-even by default.
            value = System.Math.Round(value, digits);
            value *= pow;
            if (maxDecimalPlaces != null)//ensure that the number does not exceed a maximum number of decimal places
            {
                // The second rounding reuses digits for the decimal-place limit and applies the
                // same cap of 15. For example, 0.012345 with 4 significant digits and at most 3
                // decimal places gives 0.01235, then 0.012.
                digits = maxDecimalPlaces.Value;
                if (digits > 15)
                    digits = 15;
                value = System.Math.Round(value, digits);
            }
            return value;
        }
        /// <summary>
        /// Computes the base two logarithm of <paramref name="x"/>, i.e., the unique number <paramref name="y"/>, such that <paramref name="x"/> = 2^<paramref name="y"/>.
        /// </summary>
        /// <param name="x">The input value</param>
        /// <returns>The base two logarithm of <paramref name="x"/></returns>
        public static double Log2(double x) => System.Math.Log(x) * g_log2;
        /// <summary>
        /// The reciprocal of ln 2 is computed once, so Log2 costs one Log call and one
        /// multiplication. Log2(8) gives 3 up to floating-point error, 0 gives negative infinity
        /// and negative inputs give NaN.
        /// </summary>
        static readonly double g_log2 = 1.0 / System.Math.Log(2.0);
    }
}
