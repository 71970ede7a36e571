/*
 * A numeric type beside a content string; the type reads zero until set.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class ContentConfig
    {
        #region 属性

        int type;
        string content;

        public int Type { get { return type; } set { type = value; } }
        public string Content { get { return content; } set { content = value; } }
        #endregion
    }
}
