/*
 * Collects a designer certification's details as fields: real name, location, served areas,
 * working years, style ids, an id number, and the IDFrontal and IdNegative strings.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 设计师认证
    /// </summary>
    public class DesignerCert
    {
        #region 属性

        string realname;
        string location;
        string servedareas;
        /// <summary>
        /// An int, so it reads zero until set.
        /// </summary>
        int workingyears;
        /// <summary>
        /// Style ids travel as one string rather than a list, unlike the typed lists elsewhere in
        /// these models.
        /// </summary>
        string styleids;
        string idnumber;
        string idfrontal;
        string idnegative;

        public string RealName { get { return realname; } set { realname = value; } }
        public string Location { get { return location; } set { location = value; } }
        public string ServedAreas { get { return servedareas; } set { servedareas = value; } }
        public int WorkingYears { get { return workingyears; } set { workingyears = value; } }
        public string StyleIds { get { return styleids; } set { styleids = value; } }
        public string IDNumber { get { return idnumber; } set { idnumber = value; } }
        public string IDFrontal { get { return idfrontal; } set { idfrontal = value; } }
        public string IdNegative { get { return idnegative; } set { idnegative = value; } }
        #endregion
    }
}
