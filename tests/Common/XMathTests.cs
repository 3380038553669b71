/*
 * Covers XMath helpers for sign-aware modulo, angle normalization, clamping, splitting a count
 * into partitions and rounding to significant digits.
 */
using System;
using TordaNex.Utilities.Common.Math;
using Xunit;

namespace TordaNex.Tests.Common
{
    public class XMathTests
    {
        [Fact]
        public void ModuloAndAnglesFollowTheDivisorsSign()
        {
            // The result takes the divisor's sign: -7 mod 3 gives 2, where C#'s % would give -1.
            Assert.Equal(2, XMath.SignSafeMod(-7, 3));
            Assert.Equal(-2, XMath.SignSafeMod(7, -3));
            Assert.Equal(270, (-90.0).NormalizeAngleDeg());
            Assert.Equal(10, 370.0.NormalizeAngleDeg());
        }

        [Fact]
        public void ClampAndSafeClampHandleSwappedBounds()
        {
            Assert.Equal(0, (-3).Clamp(0, 10));
            Assert.Equal(10, 12.Clamp(0, 10));
            // SafeClamp accepts bounds given high first, then low.
            Assert.Equal(10, 12.SafeClamp(10, 0));
        }

        [Fact]
        public void PartitionsMeetExactlyAndEmptyOnesReturnFalse()
        {
            var starts = new int[3];
            var lengths = new int[3];
            for (var i = 0; i < 3; i++)
                Assert.True(XMath.Partitionate(10, i, 3, out starts[i], out lengths[i]));
            Assert.Equal(new[] { 0, 3, 6 }, starts);
            Assert.Equal(new[] { 3, 3, 4 }, lengths);

            // Two items cannot reach part 3 of 4, so that part is empty: the call returns false
            // with length 0.
            Assert.False(XMath.Partitionate(2, 3, 4, out _, out var length));
            Assert.Equal(0, length);
            Assert.Throws<ArgumentOutOfRangeException>(() => XMath.Partitionate(10, 3, 3, out _, out _));
        }

        [Fact]
        public void RoundsToSignificantDigitsButLeavesNonFiniteValues()
        {
            Assert.Equal(1200, 1234.5.RoundToMostSignificantDigits(2));
            Assert.Equal(-0.012, (-0.01234).RoundToMostSignificantDigits(2), 12);
            // Four significant digits would give 0.01235. The result 0.012 has three decimals,
            // which matches the second argument, 3.
            Assert.Equal(0.012, 0.012345.RoundToMostSignificantDigits(4, 3), 12);
            Assert.Equal(double.PositiveInfinity, double.PositiveInfinity.RoundToMostSignificantDigits(3));
            Assert.Equal(3, XMath.MinAbs(-5, 3, 4));
        }
    }
}
