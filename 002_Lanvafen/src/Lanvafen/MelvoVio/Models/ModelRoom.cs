/*
 * Data holder with string Id, Name and Thumb; unlike MaterialItem its Id is a string, and nothing
 * is checked.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 样板间
    /// </summary>
    public class ModelRoom
    {
        #region 属性

        string id;
        string name;
        string thumb;

        public string Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }
        #endregion
    }
}
