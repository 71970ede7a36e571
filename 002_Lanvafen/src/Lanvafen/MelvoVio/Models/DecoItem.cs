/*
 * Adds only a thumbnail string to whatever PublicDecoItem carries.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 商品清单项
    /// </summary>
    public class DecoItem : PublicDecoItem
    {
        #region 属性

        string thumb;

        public string Thumb { get { return thumb; } set { thumb = value; } }
        #endregion
    }
}
