/*
 * Replaces each character the platform forbids in file names with '_' and keeps the length
 * unchanged. On Windows, "a:b" becomes "a_b".
 */
using System.Collections.Immutable;

namespace SOLVOFEN.NetExtension.Helpers;

public static class PathHelper
{
    /// <summary>
    /// The forbidden set is built once, when the type is initialized.
    /// </summary>
    private static readonly ImmutableHashSet<char> InvalidFilenameChars = Path.GetInvalidFileNameChars().ToImmutableHashSet();

    public static string ConvertToValidFileName(string filename)
    {
        return new string(filename.Select(c => InvalidFilenameChars.Contains(c) ? '_' : c).ToArray());
    }
}
