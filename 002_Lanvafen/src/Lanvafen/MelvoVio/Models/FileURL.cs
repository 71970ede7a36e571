/*
 * Holds two strings, Link and Data, as plain get/set properties; neither is checked or parsed
 * here.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class FileURL
    {
        #region 属性

        string link;
        string data;

        public string Link { get { return link; } set { link = value; } }
        public string Data { get { return data; } set { data = value; } }
        #endregion
    }
}
