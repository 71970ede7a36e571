/*
 * Data holder for a material list entry: an int Id plus Name and Thumb strings, each a plain
 * get/set property.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 材质
    /// </summary>
    public class MaterialItem
    {
        #region 属性

        int id;
        string name;
        string thumb;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }
        #endregion
    }
}
