/*
 * Data holder for a catalog goods entry and the base of GoodsDetail; every property is an
 * unchecked get/set pair.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 商品
    /// </summary>
    public class GoodsItem
    {
        #region 属性

        /// <summary>
        /// Id is an int here, while Goods refers to its entry through the string GoodsId.
        /// </summary>
        int id;
        string name;
        string thumb;
        /// <summary>
        /// Layer is a string here but an int in Goods, so moving a value between them needs a
        /// conversion.
        /// </summary>
        string layer;
        int restype;
        string bundle;
        /// <summary>
        /// Size starts null; as an IVector3 it converts implicitly to and from Vector3.
        /// </summary>
        IVector3 size;
        string styleid;
        string modelconfig;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }
        public string Layer { get { return layer; } set { layer = value; } }
        public int ResType { get { return restype; } set { restype = value; } }
        public string Bundle { get { return bundle; } set { bundle = value; } }
        public IVector3 Size { get { return size; } set { size = value; } }
        public string StyleId { get { return styleid; } set { styleid = value; } }
        public string ModelConfig { get { return modelconfig; } set { modelconfig = value; } }
        #endregion
    }
}
