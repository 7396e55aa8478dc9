/*
 * Converts an object to a target type through Convert.ChangeType and adds support for Nullable<T>
 * targets: a null value yields null, and any other value is converted to the underlying type.
 */
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Helpers;

public static class ConvertHelper
{
    private static object? ChangeTypeInternal(object? value, Type conversion, IFormatProvider? formatProvider)
    {
        // support nullable types
        var t = conversion;

        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            if (value == null)
            {
                return null;
            }

            t = Nullable.GetUnderlyingType(t);
            t.AssertNoNull();
        }

        return Convert.ChangeType(value, t!, formatProvider!);
    }

    public static T? ChangeType<T>(object? value, IFormatProvider? formatProvider = null)
    {
        // ChangeType<int?>("5") unwraps int? to Int32, converts the string, and the boxed 5 is
        // cast back to int?.
        return (T?)ChangeTypeInternal(value, typeof(T), formatProvider);
    }
}
