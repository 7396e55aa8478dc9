namespace SOLVOFEN.NetExtension.Extensions
{
    /// <summary>
    /// Guid extension methods.
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// Converts the guid to base64 string.
        /// </summary>
        /// <param name="guid">The guid.</param>
        /// <param name="replaceSpecialSymbols">Replace specific character with underscore character.</param>
        [Pure]
        public static string ToBase64String(this Guid guid, bool replaceSpecialSymbols = true)
        {
            // A Guid is 16 bytes, which encodes to 24 Base64 characters, the last two being "=="
            // padding. Taking the first 22 drops only that padding.
            var s = Convert.ToBase64String(guid.ToByteArray()).Substring(0, 22);
            if (replaceSpecialSymbols)
            {
                // The '+' and '/' characters are not safe in URLs or file names. Both map to '_',
                // so the result cannot be decoded back unambiguously.
                s = s.ReplaceAll(['+', '/'], '_');
            }

            return s;
        }
    }
}
