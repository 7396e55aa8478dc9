/*
 * Generic two-value min and max, variants that treat a null argument as absent, and a
 * least-squares straight-line fit.
 */
namespace SOLVOFEN.NetExtension.Helpers;

public static class MathHelper
{
    public static T Min<T>(T t1, T t2) where T : IComparable
    {
        var comp = t1.CompareTo(t2);

        // On a tie (comp == 0) t2 is returned; Max behaves the same way.
        return comp < 0 ? t1 : t2;
    }

    public static T? MinIgnoreNull<T>(T? t1, T? t2) where T : struct, IComparable
    {
        switch (t1, t2)
        {
            // A null argument is ignored, so MinIgnoreNull(null, 3) is 3. When both are null this
            // case returns t2, which is null.
            case (null, _):
                return t2;
            case (_, null):
                return t1;
            default:
                var comp = t1.Value.CompareTo(t2!.Value);
                return comp < 0 ? t1 : t2;
        }
    }

    public static T Max<T>(T t1, T t2) where T : IComparable
    {
        var comp = t1.CompareTo(t2);

        return comp > 0 ? t1 : t2;
    }

    public static T? MaxIgnoreNull<T>(T? t1, T? t2) where T : struct, IComparable
    {
        switch (t1, t2)
        {
            case (null, _):
                return t2;
            case (_, null):
                return t1;
            default:
                var comp = t1.Value.CompareTo(t2!.Value);
                return comp > 0 ? t1 : t2;
        }
    }

    /// <summary>
    /// Linear regression a*x + b approximation of dataset
    /// </summary>
    /// <param name="xValues">dataset of x values</param>
    /// <param name="yValues">dataset of y values</param>
    /// <param name="a">tangent of line</param>
    /// <param name="b">y when x=0</param>
    public static void LinearRegression(IReadOnlyList<double> xValues, IReadOnlyList<double> yValues, out double a, out double b)
    {
        // Both lists are read by index up to xValues.Count, so yValues must hold at least that
        // many items.
        int size = xValues.Count;
        double sumxy = 0.0D;
        double sumx = 0.0D;
        double sumy = 0.0D;
        double sumx2 = 0.0D;

        for (int i = 0; i < xValues.Count; i++)
        {
            var x = xValues[i];
            var y = yValues[i];

            sumxy += x*y;
            sumx += x;
            sumy += y;
            sumx2 += Math.Pow(x, 2.0D);
        }

        // Least-squares slope. For points (0,1), (1,3), (2,5): n=3, Σx=3, Σy=9, Σxy=13, Σx²=5, so
        // a=(39−27)/(15−9)=2.
        a = (size*sumxy - sumx*sumy)/(size*sumx2 - Math.Pow(sumx, 2.0D));
        // Intercept from the means: b=(9−2·3)/3=1 in the example. Empty lists give 0/0, so both
        // outputs are NaN. If every x is equal the slope denominator is zero, and a becomes
        // infinite or NaN with no exception.
        b = (sumy - a*sumx)/size;
    }
}
