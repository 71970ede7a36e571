/*
 * Account record: nickname, phone, avatar, role name, certification status and type, valid period
 * and account type, each a plain get/set property.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class User
    {
        #region 属性

        /// <summary>
        /// 昵称
        /// </summary>
        string name;
        /// <summary>
        /// 手机号
        /// </summary>
        string phone;
        /// <summary>
        /// 头像
        /// </summary>
        string avatar;
        /// <summary>
        /// 身份名称
        /// </summary>
        string rolename;
        /// <summary>
        /// 认证状态
        /// </summary>
        int certstatus;
        /// <summary>
        /// 认证类型
        /// </summary>
        int certtype;
        /// <summary>
        /// 使用期限
        /// </summary>
        int validperiod;
        /// <summary>
        /// 帐号类型
        /// </summary>
        int accounttype;

        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// Phone is a string, so leading zeros and formatting are kept as given.
        /// </summary>
        public string Phone { get { return phone; } set { phone = value; } }
        public string Avatar { get { return avatar; } set { avatar = value; } }
        public string RoleName { get { return rolename; } set { rolename = value; } }
        /// <summary>
        /// CertStatus and CertType are raw int codes whose meanings are not defined here.
        /// </summary>
        public int CertStatus { get { return certstatus; } set { certstatus = value; } }
        public int CertType { get { return certtype; } set { certtype = value; } }
        /// <summary>
        /// AccountValidPeriodView treats this value as seconds. It builds a TimeSpan from it minus
        /// the real time elapsed, so 7200 leaves two hours before the expiry dialog, and 0 or less
        /// shows the dialog on the first check.
        /// </summary>
        public int ValidPeriod { get { return validperiod; } set { validperiod = value; } }
        public int AccountType { get { return accounttype; } set { accounttype = value; } }
        #endregion
    }
}
