using System;
using System.IO;

/// <summary>
/// File helpers for the download caches.
/// </summary>
public static class IOHandle
{
    public static bool Exists(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// Null when the file can't be read.
    /// </summary>
    public static byte[] Read(string path)
    {
        try
        {
            return File.ReadAllBytes(path);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static void Save(byte[] data, string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    /// <summary>
    /// The last part of a path or url.
    /// </summary>
    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }

    /// <summary>
    /// The extension with its dot, or an empty string.
    /// </summary>
    public static string GetExtension(string path)
    {
        return Path.GetExtension(path);
    }

    public static string GetValidFilename(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars())
            name = name.Replace(c, '_');
        return name;
    }
}
