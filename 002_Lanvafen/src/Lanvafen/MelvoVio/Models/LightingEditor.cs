/*
 * Lighting plus a Position; since Clone uses MemberwiseClone, a clone shares this Position
 * instance.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 商品模型自带的光源
    /// </summary>
    public class LightingEditor : Lighting
    {
        #region 属性

        IVector3 position;

        public IVector3 Position { get { return position; } set { position = value; } }
        #endregion
    }
}
