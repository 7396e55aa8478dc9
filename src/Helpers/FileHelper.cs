namespace SOLVOFEN.NetExtension.Helpers;

public static class FileHelper
{
    /// <summary>
    /// A bare file name has an empty directory part, the current folder, so nothing is created.
    /// </summary>
    public static void EnsureFileDirectoryExists(string filePath)
    {
        string? directory = Path.GetDirectoryName(filePath);
        if (string.IsNullOrEmpty(directory) is false && Directory.Exists(directory) is false)
        {
            Directory.CreateDirectory(directory);
        }
    }
}
