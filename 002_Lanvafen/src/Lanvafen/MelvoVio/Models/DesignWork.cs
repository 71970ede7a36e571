/*
 * A summary of one design work: id, name, thumbnail and the designer as a string, plus browse,
 * favourite and comment counts.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 设计作品
    /// </summary>
    public class DesignWork
    {
        #region 属性

        int id;
        string name;
        string thumb;
        string designer;
        /// <summary>
        /// Plain ints that start at zero; nothing here updates them, and DesignWorkInfo extends
        /// this class with details.
        /// </summary>
        int browsers;
        int favorites;
        int comments;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }
        public string Designer { get { return designer; } set { designer = value; } }
        public int Browsers { get { return browsers; } set { browsers = value; } }
        public int Favorites { get { return favorites; } set { favorites = value; } }
        public int Comments { get { return comments; } set { comments = value; } }
        #endregion
    }
}
