using System.IO;

namespace Lanvafen.Http
{
    /// <summary>
    /// Keeps objects as plain JSON files in the persistent data folder, one file per name. Key is
    /// kept as given and encrypts nothing.
    /// </summary>
    public static class StorageHelper
    {
        public static string Key { get; set; }

        /// <summary>
        /// A name never saved reads as a new, empty T.
        /// </summary>
        public static T Read<T>(string name) where T : new()
        {
            return Read(name, new T());
        }

        /// <summary>
        /// A name never saved reads as defaultValue.
        /// </summary>
        public static T Read<T>(string name, T defaultValue)
        {
            string path = GetPath(name);
            return File.Exists(path) ? ReadBinary<T>(path) : defaultValue;
        }

        public static void Save<T>(T obj, string name)
        {
            SaveBinary(obj, GetPath(name));
        }

        public static void Delete(string name)
        {
            File.Delete(GetPath(name));
        }

        public static T ReadBinary<T>(string filePath)
        {
            return LitJson.JsonMapper.ToObject<T>(File.ReadAllText(filePath));
        }

        public static void SaveBinary<T>(T obj, string filePath)
        {
            File.WriteAllText(filePath, LitJson.JsonMapper.ToJson(obj));
        }

        static string GetPath(string name)
        {
            return Path.Combine(MJPath.PersistentDataFilePath, name + ".json");
        }
    }
}
