/*
 * A name paired with a link string for one list file; neither is checked here.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 清单文件
    /// </summary>
    public class DecoListFile
    {
        #region 属性

        string name;
        string link;

        public string Name { get { return name; } set { name = value; } }
        public string Link { get { return link; } set { link = value; } }
        #endregion
    }
}
