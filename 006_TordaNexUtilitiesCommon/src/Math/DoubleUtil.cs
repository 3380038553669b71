namespace TordaNex.Utilities.Common.Math
{
  public static class DoubleUtil
  {
    /// <summary>Values closer to zero than ten times the double epsilon count as zero.</summary>
    private const double Epsilon = 10.0 * 2.2204460492503131e-016;

    public static bool IsZero(double value) => System.Math.Abs(value) < Epsilon;

    public static bool IsNaN(double value) => double.IsNaN(value);

    public static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);

    public static double Round(double value) => System.Math.Round(value);

    public static double Round(double value, int digits) => System.Math.Round(value, digits);
  }
}
