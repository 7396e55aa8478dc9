/*
 * Range checks for any IComparable value, plus a typed clone. The AnyOrder variants compare the
 * two bounds first and pass the smaller one as min to the inclusive or exclusive check. For
 * example, 5.IsBetweenInclusiveAnyOrder(9, 1) checks 1..9 and returns true.
 */
namespace SOLVOFEN.NetExtension.Extensions;

public static class CommonExtensions
{
    public static bool IsBetweenInclusive<T>(this T value, T min, T max) where T : IComparable
    {
        return min.CompareTo(value) <= 0 && value.CompareTo(max) <= 0;
    }

    public static bool IsBetweenInclusiveAnyOrder<T>(this T value, T v1, T v2) where T : IComparable
    {
        if (v1.CompareTo(v2) > 0) // value1 > value2
        {
            return value.IsBetweenInclusive(v2, v1);
        }
        else
        {
            return value.IsBetweenInclusive(v1, v2);
        }
    }


    /// <summary>
    /// Both ends are excluded, so a value equal to min or max returns false.
    /// </summary>
    public static bool IsBetweenExclusive<T>(this T value, T min, T max) where T : IComparable
    {
        return min.CompareTo(value) < 0 && value.CompareTo(max) < 0;
    }

    public static bool IsBetweenExclusiveAnyOrder<T>(this T value, T v1, T v2) where T : IComparable
    {
        if (v1.CompareTo(v2) > 0) // value1 > value2
        {
            return value.IsBetweenExclusive(v2, v1);
        }
        else
        {
            return value.IsBetweenExclusive(v1, v2);
        }
    }

    /// <summary>
    /// The cast back to T throws InvalidCastException if Clone returns an object that is not a T.
    /// </summary>
    public static T CloneTyped<T>(this T unit) where T : ICloneable
    {
        ArgumentValidation.NotNull(unit, nameof(unit));
        return (T)unit.Clone().GetValueOrThrow();
    }
}
