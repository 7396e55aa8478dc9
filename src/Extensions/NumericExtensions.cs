/*
 * Numeric helpers that round with MidpointRounding.AwayFromZero instead of Math.Round's default
 * banker's rounding, treat NaN as missing in min and max, compare doubles within a tolerance, read
 * a decimal's scale, format without exponent, and divide with fallbacks. MathRoundByBasis builds
 * on MathRound; IsIntegral and the double DivideBy build on IsFloatingPointZero.
 */
namespace SOLVOFEN.NetExtension.Extensions;

public static class NumericExtensions
{
    /// <summary>
    /// NaN on one side is ignored, e.g. 3.0.MinWithNaN(NaN) is 3 where Math.Min gives NaN; only two
    /// NaNs give NaN.
    /// </summary>
    [Pure]
    public static double MinWithNaN(this double me, double other) => other.IsNaN() ? me : me.IsNaN() ? other : Math.Min(me, other);

    [Pure]
    public static double MaxWithNaN(this double me, double other) => other.IsNaN() ? me : me.IsNaN() ? other : Math.Max(me, other);

    /// <summary>
    /// Rounds to the nearest multiple of basis, e.g. 7.3 with basis 0.5: 7.3 / 0.5 = 14.6, rounded
    /// to 15, times 0.5 gives 7.5.
    /// </summary>
    [Pure]
    public static double MathRoundByBasis(this double value, double basis) => (value / basis).MathRound() * basis;

    /// <summary>
    /// Halves round away from zero, so 2.5 gives 3 and -2.5 gives -3, where default rounding gives
    /// 2 and -2.
    /// </summary>
    [Pure]
    public static int MathRoundToInt(this float d) => (int)Math.Round(d, MidpointRounding.AwayFromZero);

    [Pure]
    public static int MathRoundToInt(this double d) => (int)Math.Round(d, MidpointRounding.AwayFromZero);

    [Pure]
    public static int MathRoundToInt(this decimal d) => (int)Math.Round(d, MidpointRounding.AwayFromZero);

    [Pure]
    public static double MathRound(this double d) => Math.Round(d, MidpointRounding.AwayFromZero);

    [Pure]
    public static double MathRound(this double d, int decimals) => Math.Round(d, decimals, MidpointRounding.AwayFromZero);

    [Pure]
    public static decimal MathRound(this decimal d) => Math.Round(d, MidpointRounding.AwayFromZero);

    [Pure]
    public static decimal MathRound(this decimal d, int decimals) => Math.Round(d, decimals, MidpointRounding.AwayFromZero);

    [Pure]
    public static int TruncateToInt(this double d) => (int)Math.Truncate(d);

    /// <summary>
    /// The remainder by 1 is the fractional part, e.g. 2.5 % 1 is 0.5 and 3.0 % 1 is 0, so only a
    /// zero fraction counts.
    /// </summary>
    [Pure]
    public static bool IsIntegral(this double d) => Math.Abs(d % 1).IsFloatingPointZero();

    // Default tolerance for ordinary rounding error, as in 0.1 + 0.2 against 0.3.
    private const double RoundingEpsilon = 1e-9;

    // Compare floating point values allowing for an epsilon error and returns whether values are equal.
    [Pure]
    public static bool IsFloatingPointEqual(this double me, double aOther, double aEpsilon = RoundingEpsilon) => aOther == me ? true : Math.Abs(me - aOther) <= aEpsilon;

    // Check if the floating point value is zero allowing for an epsilon error.
    [Pure]
    public static bool IsFloatingPointZero(this double me) => me == 0.0 ? true : Math.Abs(me) <= double.Epsilon;

    // Compare floating point values allowing for an epsilon error and returns whether double1 <=> double2 (-1,0,+1).
    [Pure]
    public static int FloatingPointCompare(this double double1, double double2)
    {
        // Differences at or below RoundingEpsilon count as equal. A NaN on either side gives -1,
        // because NaN > 0 is false.
        var resultDouble = double1 - double2;

        // For example, 1.0 against 1.0000000001 differs by 1e-10, within tolerance, so the result
        // is 0.
        if (Math.Abs(resultDouble) <= RoundingEpsilon)
        {
            return 0;
        }

        return resultDouble > 0.0 ? 1 : -1;
    }

    [Pure]
    public static bool IsNaN(this double d) => double.IsNaN(d);

    [Pure]
    public static bool IsNaN(this float d) => float.IsNaN(d);

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so two NaNs count as equal here, unlike ==.
    /// </summary>
    [Pure]
    public static bool IsEqualIncludingNaN(this double d, double x) => d.IsNaN() && x.IsNaN() || d == x;

    [Pure]
    public static bool IsExceptional(this double d) => d.IsNaN() || d.IsInfinity() || d == double.MaxValue || d == double.MinValue;

    [Pure]
    public static bool IsExceptional(this float d) => d.IsNaN() || d.IsInfinity() || d == float.MaxValue || d == float.MinValue;

    [Pure, MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsInfinity(this double d) => double.IsInfinity(d);

    [Pure, MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsInfinity(this float d) => float.IsInfinity(d);

    [Pure, MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsPositiveInfinity(this double d) => double.IsPositiveInfinity(d);

    [Pure, MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsNegativeInfinity(this double d) => double.IsNegativeInfinity(d);

    /// <summary>
    /// Dividing by a one written with many fractional zeros drops trailing zeros from the scale,
    /// e.g. 1.500m becomes 1.5m, with the value unchanged.
    /// </summary>
    [Pure]
    public static decimal Normalize(this decimal d) => d / 1.000000000000000000000000000000000m;

    /// <summary>
    /// Element 3 of GetBits holds the flags; the scale sits in bits 16 to 23 and the mask clears
    /// the sign bit, so 1.25m gives 2.
    /// </summary>
    [Pure]
    public static int GetDecimalPlaces(this decimal d) => (decimal.GetBits(d)[3] & 0b_00000111_11111111_11111111_11111111) >> 16;

    /// <summary>
    /// With "0." before the point, a value below 1 keeps its leading zero. For example, 0.5 gives
    /// "0.5", as in the overload below.
    /// </summary>
    [Pure]
    public static string ToStringWithFixedPoint(this double d, IFormatProvider formatProvider, int maxPrecision = 15) => d.ToString("0." + new string('#', maxPrecision), formatProvider);

    /// <summary>
    /// Prints up to maxPrecision fractional digits, trailing zeros dropped and never in exponent
    /// form, e.g. 0.123 with 2 gives "0.12"; the current culture picks the separator.
    /// </summary>
    [Pure]
    public static string ToStringWithFixedPoint(this double d, int maxPrecision = 15) => d.ToString("0." + new string('#', maxPrecision));

    /// <summary>
    /// A zero numerator returns 0.0 even when the denominator is zero; only a nonzero numerator
    /// over zero returns defaultValue, and 1.0 * forces floating division, so 1 / 2 gives 0.5.
    /// </summary>
    [Pure]
    public static double DivideBy(this int nominator, int denominator, double defaultValue = 0.0)
    {
        if (nominator == 0)
        {
            return 0.0;
        }

        return denominator == 0 ? defaultValue : (1.0 * nominator) / denominator;
    }

    [Pure]
    public static double DivideBy(this double nominator, double denominator, double defaultValue = 0.0)
    {
        if (nominator.IsFloatingPointZero())
        {
            return 0.0;
        }

        return denominator.IsFloatingPointZero() ? defaultValue : (1.0 * nominator) / denominator;
    }
}
