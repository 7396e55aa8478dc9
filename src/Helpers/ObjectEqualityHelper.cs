using System.ComponentModel;
using System.Globalization;
using SOLVOFEN.NetExtension.Misc;

namespace SOLVOFEN.NetExtension.Helpers;

public static class ObjectEqualityHelper
{
    /// <summary>
    /// Compares the values of two objects, using type conversion for maximum compatibility. Used, for example, to compare
    /// two instances of Decimal in which one is a string, and one a double.
    /// </summary>
    /// <param name="value">The value to compare.</param>
    /// <param name="compareTo">The value to compare with.</param>
    /// <returns></returns>
    public static bool IsSameValue(object value, object compareTo)
    {
        if (value == null && compareTo == null)
        {
            return true;
        }

        if (value == null || compareTo == null)
        {
            return false;
        }

        // If the two objects are the same object then they match!!!
        if (value == compareTo || value.Equals(compareTo))
        {
            return true;
        }

        // If we get to here then the objects in question are not the same object, so we have to compare the values.

        // First see if they're both enumerations, and if so compare the integer values of them, since that's the "true" value.
        if (value is Enum valEnum && compareTo is Enum compareEnum)
        {
            if (BaseTypeCast<IConvertible>.Do(valEnum).ToInt64(CultureInfo.InvariantCulture) == BaseTypeCast<IConvertible>.Do(compareEnum).ToInt64(CultureInfo.InvariantCulture))
            {
                return true;
            }
        }

        // If the value's aren't the same then if the types are different try converting types.
        if (value.GetType() != compareTo.GetType())
        {
            // Create TypeConverters for each one. They are used to convert between Enumerations and Integers.
            var compareConverter = TypeDescriptor.GetConverter(compareTo.GetType());
            var valueConverter = TypeDescriptor.GetConverter(value.GetType());

            // Convert one to the other.
            if (compareConverter.CanConvertFrom(value.GetType()))
            {
                // The converter may throw when the text does not parse, for example "abc" to an
                // int.
                value = compareConverter.ConvertFrom(value);
            }
            else if (valueConverter.CanConvertFrom(compareTo.GetType()))
            {
                compareTo = valueConverter.ConvertFrom(compareTo);
            }
        }

        // See if they match!!!
        if (value == null || compareTo == null)
        {
            return false;
        }
        return value.Equals(compareTo);
    }
}
