/*
 * String helpers for truncation, null-or-empty handling, repeated replacement, comparisons with a
 * StringComparison, spacing of PascalCase names and line splitting.
 */
namespace SOLVOFEN.NetExtension.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Ограничивает строку value до длины length.
        /// </summary>
        [return: NotNullIfNotNull(nameof(value))]
        public static string? Truncate(this string? value, int length)
        {
            // Returns the same string when null or already short enough, e.g. "abcdef" with 3
            // gives "abc".
            if (value == null || value.Length <= length)
            {
                return value;
            }

            return value[..length];
        }

        [Pure]
        public static bool IsNullOrEmpty(
            [ValidatedNotNull, NotNullWhen(false)]
            this string? aStr
        ) => string.IsNullOrEmpty(aStr);

        /// <summary>
        /// Both null and "" map to null.
        /// </summary>
        public static string? EmptyToNull(this string inputString)
        {
            return inputString.IsNullOrEmpty() ? null : inputString;
        }

        public static string ReplaceAll(this string str, char[] chars, char replaceWith)
        {
            if (chars is not null)
            {
                foreach (var character in chars)
                {
                    str = str.Replace(character, replaceWith);
                }
            }

            return str;
        }

        /// <summary>
        /// Replacements run in array order on the running result, so replacing "ab" then "b" with
        /// "x" turns "abc" into "xc", while the reverse order gives "axc".
        /// </summary>
        public static string ReplaceAll(this string str, string[] strings, string replaceWith)
        {
            if (strings is not null)
            {
                foreach (var subStr in strings)
                {
                    str = str.Replace(subStr, replaceWith);
                }
            }

            return str;
        }

        public static bool Contains(this string str, string value, StringComparison comparisonType)
        {
            // A null str gives false: the null-conditional yields a null int?, and null >= 0 is
            // false.
            return str?.IndexOf(value, comparisonType) >= 0;
        }

        public static bool StartsWith(this string str, string value, int startIndex, StringComparison comparisonType)
        {
            // Checking length first keeps Substring from throwing when value would run past the
            // end.
            if (str.Length < (startIndex + value.Length))
            {
                return false;
            }

            return str.Substring(startIndex, value.Length).Equals(value, comparisonType);
        }

        /// <summary>
        /// A space goes before each capital that follows a non-capital, so "myValueX" gives "my
        /// Value X" and runs of capitals stay together.
        /// </summary>
        public static string InsertWhiteSpacesBetweenWords(this string name)
        {
            var builder = new StringBuilder();
            foreach (var c in name)
            {
                // if the current letter is uppercase and it's no the first one
                if (char.IsUpper(c) && builder.Length > 0
                    // and the previous letter is not uppercase
                    // APOSu
                    // that will cover cases with words disclosure
                    // PlcOffMsg
                    && char.IsUpper(builder[^1]) == false)
                {
                    builder.Append(' ');
                }

                builder.Append(c);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Splits only on CR LF pairs and drops empty entries, so a lone LF stays inside a line and
        /// blank lines disappear.
        /// </summary>
        public static string[] SplitByLines(this string value) => value.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
    }
}
