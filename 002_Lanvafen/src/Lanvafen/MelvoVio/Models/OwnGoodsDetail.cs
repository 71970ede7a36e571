/*
 * Data holder for a user-owned goods record, with fifteen plain get/set properties and no
 * validation.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 自有商品
    /// </summary>
    public class OwnGoodsDetail
    {
        #region 属性

        int id;
        string name;
        /// <summary>
        /// Categorys and Tags are single strings; how several values would be joined inside them is
        /// not decided here.
        /// </summary>
        string categorys;
        /// <summary>
        /// StyleId is an int here but a string in Goods and GoodsItem, so matching them needs a
        /// conversion.
        /// </summary>
        int styleid;
        int colortype;
        /// <summary>
        /// Length, Width and Height are ints, so the dimensions hold whole numbers only, unlike the
        /// float IVector3 Size of GoodsItem.
        /// </summary>
        int length;
        int width;
        int height;
        int brandid;
        string brandname;
        string tags;
        string model;
        string picture;
        /// <summary>
        /// AutoBuild and AccessLevel are ints, and this class keeps no range for either.
        /// </summary>
        int autobuild;
        int accesslevel;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Categorys { get { return categorys; } set { categorys = value; } }
        public int StyleId { get { return styleid; } set { styleid = value; } }
        public int ColorType { get { return colortype; } set { colortype = value; } }
        public int Length { get { return length; } set { length = value; } }
        public int Width { get { return width; } set { width = value; } }
        public int Height { get { return height; } set { height = value; } }
        public int BrandId { get { return brandid; } set { brandid = value; } }
        public string BrandName { get { return brandname; } set { brandname = value; } }
        public string Tags { get { return tags; } set { tags = value; } }
        public string Model { get { return model; } set { model = value; } }
        public string Picture { get { return picture; } set { picture = value; } }
        public int AutoBuild { get { return autobuild; } set { autobuild = value; } }
        public int AccessLevel { get { return accesslevel; } set { accesslevel = value; } }
        #endregion
    }
}
