namespace SOLVOFEN.NetExtension.Extensions;

/// <summary>
/// Type extensions.
/// </summary>
public static class TypeExtensions
{
    // ReSharper disable once InconsistentNaming
    private static readonly Assembly SystemAssembly = typeof(object).Assembly;

    /// <summary>
    /// Takes the first implemented interface whose generic definition is destType. It matches only
    /// when destType is an open generic definition, such as typeof(IList&lt;&gt;).
    /// </summary>
    public static bool IsGenericInterface(this Type type, Type destType, out Type? genericType1)
    {
        var genericInterface = type.GetInterfaces().FirstOrDefault(i => i.AssertNoNull().IsGenericType && i.GetGenericTypeDefinition() == destType);
        var args = genericInterface?.GenericTypeArguments;

        if (args is { Length: > 0 })
        {
            genericType1 = genericInterface!.GenericTypeArguments[0];
            return true;
        }

        genericType1 = default;
        return false;
    }

    public static bool IsGenericInterface(this Type type, Type destType, out Type? genericType1, out Type? genericType2)
    {
        var genericInterface = type.GetInterfaces().FirstOrDefault(i => i.AssertNoNull().IsGenericType && i.GetGenericTypeDefinition() == destType);
        var args = genericInterface?.GenericTypeArguments;

        // This overload needs at least two type arguments, so a single-argument interface returns
        // false here.
        if (args is { Length: > 1 })
        {
            genericType1 = genericInterface!.GenericTypeArguments[0];
            genericType2 = genericInterface.GenericTypeArguments[1];
            return true;
        }

        genericType1 = default;
        genericType2 = default;
        return false;
    }

    /// <summary>
    /// Returns whether the type declared in System.* (Like String, Int, etc).
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns>Returns whether the type declared in System.* (Like String, Int, etc).</returns>
    public static bool IsSystemType(this Type type) => type.Assembly == SystemAssembly;

    [Pure]
    public static bool IsIntegralType(this Type type, bool allowNullableTypes = false)
    {
        // char counts as integral. nint and nuint do not.
        if (type == typeof(sbyte) || type == typeof(byte) || type == typeof(char) ||
            type == typeof(short) || type == typeof(ushort) || type == typeof(int) ||
            type == typeof(uint) || type == typeof(long) || type == typeof(ulong))
        {
            return true;
        }

        if (allowNullableTypes)
        {
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
            {
                // The recursive call uses the default of false, but an underlying type can never
                // itself be nullable, so nothing is lost.
                return IsIntegralType(underlyingType);
            }
        }

        return false;
    }

    [Pure]
    public static bool IsFloatingPointType(this Type type, bool allowNullableTypes = false)
    {
        // decimal is grouped with the floating-point types, even though it is a decimal type
        // rather than a binary float.
        if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
        {
            return true;
        }

        if (allowNullableTypes)
        {
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
            {
                return IsFloatingPointType(underlyingType);
            }
        }

        return false;
    }

    [Pure]
    public static bool IsNullableType(this Type type) => Nullable.GetUnderlyingType(type) != null;

    /// <summary>
    /// A non-nullable type is returned unchanged. For example, int? gives int, and int stays int.
    /// </summary>
    public static Type SkipNullable(this Type type) => Nullable.GetUnderlyingType(type) ?? type;

    /// <summary>
    /// Determines whether a type represents a given type or type, that derived from a given.
    /// </summary>
    /// <param name="type">An instance of the <see cref="Type"/> object instance to check.</param>
    /// <param name="baseType">An instance of the <see cref="Type"/> object to be found in an <paramref name="type"/> base types.</param>
    /// <returns>Whether the type represents a given type or it's derived type.</returns>
    public static bool IsTypeOrDerivedType(this Type type, Type baseType)
    {
        // IsSubclassOf ignores interfaces, so the interface case needs IsAssignableFrom. A class
        // base type never matches through an interface path.
        return type == baseType || type.IsSubclassOf(baseType) || (baseType.IsInterface && baseType.IsAssignableFrom(type));
    }

    /// <summary>
    /// Determines whether a type represents a given type or type, that derived from a given.
    /// </summary>
    /// <typeparam name="T">A type to be found in an <paramref name="type"/> base types.</typeparam>
    /// <param name="type">An instance of the <see cref="Type"/> object instance to check.</param>
    /// <returns>Whether the type represents <typeparamref name="T"/> type or it's derived type.</returns>
    public static bool IsTypeOrDerivedType<T>(this Type type) => IsTypeOrDerivedType(type, typeof(T));
}
