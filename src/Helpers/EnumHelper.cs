using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Helpers;

public static class EnumHelper
{
    /// <summary>
    /// Every enum value is listed; the attribute is null for values that lack it.
    /// </summary>
    public static IEnumerable<KeyValuePair<T, TAttribute>> GetValuesWithAttribute<T, TAttribute>() where T : Enum where TAttribute : Attribute
    {
        return from x in Enum.GetValues(typeof(T)).SelectFrom(it => (T)it) select new KeyValuePair<T, TAttribute>(x, x.GetCustomAttribute<TAttribute>());
    }

    /// <summary>
    /// Values come in the order the runtime returns them; aliased names give repeated values.
    /// </summary>
    public static T[] GetValues<T>() where T : Enum
    {
        return typeof(T).GetEnumValues().Cast<T>().ToArray();
    }

    /// <summary>
    ///     Parses the specified value.
    /// </summary>
    /// <typeparam name="TEnum">Type of enum.</typeparam>
    /// <param name="value">The value.</param>
    /// <param name="ignoreCase">If set to <c>true</c> ignores case.</param>
    public static TEnum Parse<TEnum>(string value, bool ignoreCase) where TEnum : Enum
    {
        // Throws if the text matches no name or number of the enum.
        return (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase);
    }
}
