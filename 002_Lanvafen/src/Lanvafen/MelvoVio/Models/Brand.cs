/*
 * A plain id and name pair; a new one starts at id zero with no name.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 品牌
    /// </summary>
    public class Brand
    {
        #region 属性

        int id;
        string name;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        #endregion
    }
}
