/*
 * Builds a HashSet from the given items, and duplicates collapse: Create(1, 1, 2) holds two
 * elements.
 */
namespace SOLVOFEN.NetExtension.Helpers;

public static class HashSetHelper
{
    public static HashSet<T> Create<T>(params T[] items)
    {
        return [..items];
    }
}
