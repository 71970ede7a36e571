/*
 * Data holder for a friend entry: UserId, Name and Avatar strings, each a plain get/set property
 * with no checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 好友
    /// </summary>
    public class Friend
    {
        #region 属性

        string userid;
        string name;
        string avatar;

        public string UserId { get { return userid; } set { userid = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Avatar { get { return avatar; } set { avatar = value; } }
        #endregion
    }
}
