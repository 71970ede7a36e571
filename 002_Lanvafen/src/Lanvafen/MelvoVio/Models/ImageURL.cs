/*
 * Wraps a single image link string in a settable property.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class ImageURL
    {
        #region 属性

        string link;

        public string Link { get { return link; } set { link = value; } }

        #endregion
    }
}
