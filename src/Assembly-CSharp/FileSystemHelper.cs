using System;
using System.IO;

public class FileSystemHelper
{
    public static string DirectorySeparator
    {
        get { return Path.DirectorySeparatorChar.ToString(); }
    }

    public static string GetCurrentDirectory()
    {
        return Directory.GetCurrentDirectory();
    }

    // Throws when the file cannot be read; callers report and go on without it.
    public static string GetFileAsBase64(string _path)
    {
        return Convert.ToBase64String(File.ReadAllBytes(_path));
    }
}
