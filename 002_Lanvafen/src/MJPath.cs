using System.IO;
using UnityEngine;

/// <summary>
/// The app's folders; each is made when first asked for.
/// </summary>
public static class MJPath
{
    /// <summary>
    /// The download cache, ending with a separator.
    /// </summary>
    public static string TemporaryCacheFilePath
    {
        get
        {
            string path = Application.temporaryCachePath + "/File/";
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// The stored settings and sign-in; resetting the data deletes this folder.
    /// </summary>
    public static string PersistentDataFilePath
    {
        get
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            return Application.persistentDataPath;
        }
    }
}
