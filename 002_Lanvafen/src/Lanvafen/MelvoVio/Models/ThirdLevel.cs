/*
 * Leaf of the category tree, held in SecondLevel.ThirdLevels; it has no child list, and Layer is a
 * string as in GoodsItem.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 三级分类
    /// </summary>
    public class ThirdLevel
    {
        #region 属性

        int id;
        string name;
        string layer;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Layer { get { return layer; } set { layer = value; } }
        #endregion
    }
}
