/*
 * Plain data holder for a designer's home page: eight properties, each a get/set pair over a
 * private field with no checks, so any value, null included, is kept exactly as given.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 设计师主页
    /// </summary>
    public class DesignerHome
    {
        #region 属性

        string name;
        string link;
        int workingyears;
        string location;
        /// <summary>
        /// StyleIds is one string, not a list; how several ids would be joined inside it is not
        /// decided by this class.
        /// </summary>
        string styleids;
        string profile;
        string concept;
        /// <summary>
        /// DesignsOrder is likewise a single string that this class never parses.
        /// </summary>
        string designsorder;

        public string Name { get { return name; } set { name = value; } }
        public string Link { get { return link; } set { link = value; } }
        public int WorkingYears { get { return workingyears; } set { workingyears = value; } }
        public string Location { get { return location; } set { location = value; } }
        public string StyleIds { get { return styleids; } set { styleids = value; } }
        public string Profile { get { return profile; } set { profile = value; } }
        public string Concept { get { return concept; } set { concept = value; } }
        public string DesignsOrder { get { return designsorder; } set { designsorder = value; } }
        #endregion
    }
}
