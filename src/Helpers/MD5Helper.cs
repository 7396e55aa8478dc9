/*
 * Hashes a byte array, or a string's bytes, with MD5 and returns the digest as Base64 text with
 * the trailing padding trimmed and then passed through ReplaceAll with '+', '/', '=' and '_'.
 */
using System.Security.Cryptography;
using System.Text;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Helpers;

public static class MD5Helper
{
    public static string GetHashAsBase64String(byte[] buffer)
    {
        using var md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(buffer);

        var base64String = Convert.ToBase64String(hash);
        // A 16-byte digest always encodes to 24 Base64 characters ending in "==", and TrimEnd
        // strips these.
        return base64String.TrimEnd('=').ReplaceAll(new[] { '+', '/', '=' }, '_');
    }

    public static string GetHashAsBase64String(string buffer)
    {
        // Strings are hashed as UTF-16 bytes, so the result differs from a hash of the same text's
        // UTF-8 bytes.
        var bytes = Encoding.Unicode.GetBytes(buffer);
        return GetHashAsBase64String(bytes);
    }

}
