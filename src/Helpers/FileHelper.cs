namespace SOLVOFEN.NetExtension.Helpers;

public static class FileHelper
{
    /// <summary>
    /// A bare file name has an empty directory part, which would fail here; callers should pass a
    /// path with a folder.
    /// </summary>
    public static void EnsureFileDirectoryExists(string filePath)
    {
        string? directory = Path.GetDirectoryName(filePath);
        if (directory != null && Directory.Exists(directory) is false)
        {
            Directory.CreateDirectory(directory);
        }
    }
}
