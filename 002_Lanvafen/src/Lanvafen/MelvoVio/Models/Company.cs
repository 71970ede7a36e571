/*
 * A company's avatar, name and profile, all strings and all null until set; Companys wraps a list
 * of these.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 公司
    /// </summary>
    public class Company
    {
        #region 属性

        string avatar;
        string name;
        string profile;

        public string Avatar { get { return avatar; } set { avatar = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Profile { get { return profile; } set { profile = value; } }
        #endregion
    }
}
