/*
 * Extends GoodsItem with Picture and BrandName strings, so it carries every GoodsItem property
 * plus these two.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 商品详情
    /// </summary>
    public class GoodsDetail : GoodsItem
    {
        #region 属性

        string picture;
        string brandname;

        public string Picture { get { return picture; } set { picture = value; } }
        public string BrandName { get { return brandname; } set { brandname = value; } }
        #endregion
    }
}
