/*
 * Guard helpers, mostly extension methods, that throw ArgumentNullException, ArgumentException or
 * ArgumentOutOfRangeException when an argument breaks a rule and otherwise return quietly or hand
 * the value back. The class and struct NotNull overloads return the checked value, so a check can
 * sit inside an assignment. The string, collection, comparison and type checks call NotNull first,
 * so a null argument fails before its content is examined. The numeric checks are separate int,
 * double and decimal overloads, and the IConvertibleTo<decimal> overloads pass on its
 * ConvertedValue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using SOLVOFEN.NetExtension.Attributes.Code;
using SOLVOFEN.NetExtension.Misc;

namespace SOLVOFEN.NetExtension
{
    public static class ArgumentValidation
    {
        /// <summary>
        /// Returning the same reference lets callers check and assign in one step, e.g. _x =
        /// x.NotNull(nameof(x)).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T NotNull<T>([ValidatedNotNull][NotNull] this T? argument, string argumentName)
            where T : class
        {
            if (argument is null)
            {
                throw new ArgumentNullException(argumentName);
            }

            return argument!;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T NotNull<T>([ValidatedNotNull][NotNull] this T? argument, string argumentName) where T : struct
        {
            // For a Nullable<T> the test is HasValue, and the unwrapped Value is returned, so an
            // int? argument yields a plain int.
            if (!argument.HasValue)
            {
                throw new ArgumentNullException(argumentName);
            }

            return argument!.Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void NotNull([ValidatedNotNull][NotNull] this object? argument, string argumentName)
        {
            if (argument is null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        /// <summary>
        /// [Conditional] makes the compiler drop calls to this method from callers built without
        /// the DEBUG symbol, so in such builds null passes unchecked and the argument expression is
        /// not evaluated.
        /// </summary>
        [Conditional("DEBUG")]
        public static void NotNullD([ValidatedNotNull][NotNull] this object? argument, string argumentName)
        {
            if (argument is null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        public static void NotEmptyString(this string argument, string argumentName)
        {
            argument.NotNull(argumentName);
            // Only zero length fails; a string made of spaces passes.
            if (argument.Length is 0)
            {
                throw new ArgumentException("String is empty", argumentName);
            }
        }

        public static void NotEmpty<T>(this IReadOnlyCollection<T> argument, string argumentName)
        {
            argument.NotNull(argumentName);
            // Uses Count, so the collection is not enumerated.
            if (argument.Count is 0)
            {
                throw new ArgumentException("Collection is empty", argumentName);
            }
        }

        /// <summary>
        /// Returns the value so it can be used inline, e.g. _size = size.NotNegative(nameof(size)).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int NotNegative(this int argument, string argumentName)
        {
            if (argument < 0)
            {
                throw new ArgumentOutOfRangeException(argumentName, "The number is negative");
            }

            return argument;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void NotNegative(double argument, string argumentName)
        {
            // NaN and -0.0 both pass, because any comparison with NaN is false and -0.0 < 0.0 is
            // false; combine with NotNaN to exclude NaN.
            if (argument < 0.0)
            {
                throw new ArgumentOutOfRangeException(argumentName, "The number is negative");
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void NotNegative(decimal argument, string argumentName)
        {
            if (argument < 0)
            {
                throw new ArgumentOutOfRangeException(argumentName, "The number is negative");
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void NotNegative(IConvertibleTo<decimal> argument, string argumentName)
        {
            NotNegative(argument.ConvertedValue, argumentName);
        }

        public static void Positive(double argument, string argumentName)
        {
            // Zero fails, but NaN passes because NaN <= 0.0 is false.
            if (argument <= 0.0)
            {
                throw new ArgumentOutOfRangeException(argumentName, "The number must be positive");
            }
        }

        public static void Positive(IConvertibleTo<decimal> argument, string argumentName)
        {
            Positive(argument.ConvertedValue, argumentName);
        }

        public static void Positive(decimal argument, string argumentName)
        {
            if (argument <= 0)
            {
                throw new ArgumentOutOfRangeException(argumentName, "The number must be positive");
            }
        }

        public static void NotNaN(double argument, string argumentName)
        {
            if (double.IsNaN(argument))
            {
                throw new ArgumentOutOfRangeException(argumentName, "The number is NaN");
            }
        }

        public static void NotInfinity(double argument, string argumentName)
        {
            // Rejects both positive and negative infinity; NaN passes.
            if (double.IsInfinity(argument))
            {
                throw new ArgumentOutOfRangeException(argumentName, "The number is infinity");
            }
        }

        public static void Equal<T>(this T argument, T operand, string argumentName)
        {
            // These two checks report the fixed names argumentName and argument, not the caller's
            // name. For an unconstrained T the object overload of NotNull is chosen, so a
            // value-type argument is boxed and never fails.
            argumentName.NotNull(nameof(argumentName));
            argument.NotNull(nameof(argument));
            // Uses the argument's Equals(object), so operand is boxed for value types; e.g.
            // 5.Equal(5, "n") passes and 5.Equal(6, "n") throws with "The value must be equal to
            // 6".
            if (!argument.Equals(operand))
            {
                throw new ArgumentOutOfRangeException(argumentName, $"The value must be equal to {operand}");
            }
        }

        public static void GreaterOrEqual<T>(this IComparable<T> argument, T operand, string argumentName)
        {
            argumentName.NotNull(nameof(argumentName));
            argument.NotNull(nameof(argument));
            // Equal values pass; e.g. 3.GreaterOrEqual(5, "n") throws because CompareTo returns a
            // negative number, while 5 or 6 pass.
            if (argument.CompareTo(operand) < 0)
            {
                throw new ArgumentOutOfRangeException(argumentName, $"The value must be greater or equal to {operand}");
            }
        }

        public static void InRange<T>(this IComparable<T> argument, T min, T max)
        {
            argument.NotNull(nameof(argument));
            // Both bounds are inclusive: with min 1 and max 10, both 1 and 10 pass and 11 throws.
            // If min is greater than max, every value fails one of the two tests. The exception
            // carries no parameter name.
            if (argument.CompareTo(min) < 0 || argument.CompareTo(max) > 0)
            {
                throw new ArgumentException($"Value {argument} is out of range [{min},{max}]");
            }
        }

        public static void CheckExpectedType<T>(this object argument, string argumentName)
        {
            argument.NotNull(nameof(argument));
            // An is test, so instances of types derived from T or implementing T also pass, not
            // only the exact type.
            if (argument is not T)
            {
                throw new ArgumentException($"Type {typeof(T)} is expecting, but type {argument.GetType()} received", argumentName);
            }
        }
    }
}
