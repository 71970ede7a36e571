/*
 * Data holder for a user-owned material record: seven plain get/set properties with no validation.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 自有材质
    /// </summary>
    public class OwnMaterialDetail
    {
        #region 属性

        int id;
        string name;
        /// <summary>
        /// Category is a single int here, while OwnGoodsDetail keeps its categories as a string.
        /// </summary>
        int category;
        int colortype;
        string material;
        string picture;
        /// <summary>
        /// AutoBuild is an int, as in OwnGoodsDetail, with no range kept here.
        /// </summary>
        int autobuild;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public int Category { get { return category; } set { category = value; } }
        public int ColorType { get { return colortype; } set { colortype = value; } }
        public string Material { get { return material; } set { material = value; } }
        public string Picture { get { return picture; } set { picture = value; } }
        public int AutoBuild { get { return autobuild; } set { autobuild = value; } }
        #endregion
    }
}
