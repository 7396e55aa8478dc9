/*
 * Unwraps nullable values and references, either throwing when they are null or only marking them
 * non-null for nullable analysis, and uses reflection to copy same-named properties between
 * objects and to render an object's properties as text.
 */
namespace SOLVOFEN.NetExtension.Extensions;

public static class ObjectExtensions
{
    /// <summary>
    /// A null struct throws InvalidOperationException with a fixed message; the overloads taking
    /// errorMessage let callers supply their own.
    /// </summary>
    [Pure]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetValueOrThrow<T>([ValidatedNotNull]
        this T? value) where T : struct
    {
        if (value == null) throw new InvalidOperationException("Value cannot be null");
        return value.Value;
    }

    [Pure]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetValueOrThrow<T>([ValidatedNotNull] this T? value, string errorMessage)
        where T : struct
    {
        if (value == null) throw new InvalidOperationException(errorMessage);
        return value.Value;
    }

    /// <summary>
    /// Unlike the struct overloads, a null reference here throws ArgumentNullException naming the
    /// parameter.
    /// </summary>
    [Pure]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetValueOrThrow<T>([ValidatedNotNull] [NotNull] this T? value)
        where T : class
    {
        if (value == null) throw new ArgumentNullException(nameof(value), "Value cannot be null");
        return value;

    }

    [Pure]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetValueOrThrow<T>([ValidatedNotNull] [NotNull] this T? value, string errorMessage)
        where T : class
    {
        if (value == null) throw new InvalidOperationException(errorMessage);
        return value;
    }

    /// <summary>
    /// Performs no runtime check; it only tells nullable analysis the reference is not null and
    /// returns it as is.
    /// </summary>
    [Pure]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T AssertNoNull<T>([ValidatedNotNull] [NotNull] this T? obj)
        where T : class
    {
        // ReSharper disable once NullableWarningSuppressionIsUsed
        return obj!;
    }

    /// <summary>
    /// Reading Value throws InvalidOperationException when the nullable struct holds no value.
    /// </summary>
    [Pure]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T AssertNoNull<T>([ValidatedNotNull] [NotNull] this T? obj)
        where T : struct
    {
        return obj!.Value;
    }

    [Pure]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static object AssertNoNull([ValidatedNotNull] [NotNull] this object? obj)
    {
        // ReSharper disable once NullableWarningSuppressionIsUsed
        return obj!;
    }

    /// <summary>
    /// Properties come from the runtime types of both objects, not from T, and are copied only when
    /// the destination has a writable property with the same name and exactly the same type; all
    /// others are skipped silently.
    /// </summary>
    public static void CopyPropertiesTo<T>(this T srcObject, T dstObject)
    {
        ArgumentValidation.NotNull(srcObject, nameof(srcObject));
        ArgumentValidation.NotNull(dstObject, nameof(dstObject));

        var srcProperties = srcObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty).ToArray();
        var dstProperties = dstObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty).ToArray();

        foreach (var src in srcProperties)
        {
            var dst = dstProperties.FirstOrDefault(x => x.AssertNoNull().Name == src.Name);
            if (dst != null && dst.CanWrite && src.PropertyType == dst.PropertyType)
            {
                var value = src.GetValue(srcObject, null);
                dst.SetValue(dstObject, value, null);
            }
        }
    }

    /// <summary>
    /// This method is used at the specifically created debug session to understand models format. Should not be used on production.
    /// </summary>
    /// <param name="obj">Object to format properties.</param>
    /// <returns>String with key=value pairs.</returns>
    public static string DebugFormatProperties(this object obj)
    {
        // Readable properties become Name=value pairs joined by commas, with null shown as <null>
        // and collections as their count, e.g. "Id=3, Items=Count=2".
        var associations = new List<string>();
        foreach (var prop in obj.GetType().GetProperties())
        {
            if (prop.CanRead)
            {
                var value = prop.GetValue(obj);

                var strValue = value?.ToString() ?? "<null>";

                if (value is ICollection collection)
                {
                    strValue = $"Count={collection.Count}";
                }

                associations.Add($"{prop.Name}={strValue}");
            }
        }

        return string.Join(", ", associations);
    }
}
