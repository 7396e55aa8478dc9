namespace SOLVOFEN.NetExtension.Extensions;

public static class EnumerableExtensions
{
    /// <summary>
    /// Select for a non-generic sequence, such as the Array that Enum.GetValues returns; lazy as
    /// Select is.
    /// </summary>
    public static IEnumerable<T> SelectFrom<T>(this IEnumerable source, Func<object, T> selector)
    {
        return source.Cast<object>().Select(selector);
    }
}
