/*
 * Data holder for a company certification form; each of the eight properties is a get/set pair
 * over a private field, with no validation of the phone, year or size values.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 企业认证
    /// </summary>
    public class EnterpriseCert
    {
        #region 属性

        string companyname;
        string contact;
        string contactphone;
        /// <summary>
        /// Established and CompanySize are ints that default to 0 when never set, which cannot be
        /// told apart from a real 0.
        /// </summary>
        int established;
        int companysize;
        string servedareas;
        string introduction;
        /// <summary>
        /// BusinessLicense is kept as a string; this class neither reads nor checks its content.
        /// </summary>
        string businesslicense;

        public string CompanyName { get { return companyname; } set { companyname = value; } }
        public string Contact { get { return contact; } set { contact = value; } }
        public string ContactPhone { get { return contactphone; } set { contactphone = value; } }
        public int Established { get { return established; } set { established = value; } }
        public int CompanySize { get { return companysize; } set { companysize = value; } }
        public string ServedAreas { get { return servedareas; } set { servedareas = value; } }
        public string Introduction { get { return introduction; } set { introduction = value; } }
        public string BusinessLicense { get { return businesslicense; } set { businesslicense = value; } }
        #endregion
    }
}
