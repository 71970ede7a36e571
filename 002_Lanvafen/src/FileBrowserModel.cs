using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The file browser's state: what it picks, the file extensions it shows and the folder it is in
/// (kept between openings; empty is the list of drives).
/// </summary>
public class FileBrowserModel : Singleton<FileBrowserModel>
{
    public enum FileBrowserType
    {
        File,
        Directory,
    }

    public FileBrowserType type;
    public string curPath = string.Empty;
    public string selectPath;
    private string[] extensions = new string[0];

    /// <summary>
    /// filter is a list of extensions such as "png|jpg"; empty shows every file.
    /// </summary>
    public void SetFilter(FileBrowserType type, string filter)
    {
        this.type = type;
        extensions = (filter ?? string.Empty).ToLower().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        selectPath = null;
    }

    /// <summary>
    /// The drives, or the folders of curPath followed by its files that pass the filter.
    /// </summary>
    public List<string> Entries()
    {
        List<string> list = new List<string>();
        if (string.IsNullOrEmpty(curPath))
        {
            list.AddRange(Directory.GetLogicalDrives());
            return list;
        }
        try
        {
            list.AddRange(Sorted(Directory.GetDirectories(curPath)));
            if (type == FileBrowserType.File)
            {
                list.AddRange(Sorted(Directory.GetFiles(curPath)).FindAll(Match));
            }
        }
        catch (UnauthorizedAccessException)
        {
        }
        return list;
    }

    private bool Match(string file)
    {
        return extensions.Length == 0 || Array.IndexOf(extensions, Path.GetExtension(file).TrimStart('.').ToLower()) >= 0;
    }

    private static List<string> Sorted(string[] paths)
    {
        List<string> list = new List<string>(paths);
        list.Sort(StringComparer.OrdinalIgnoreCase);
        return list;
    }
}
