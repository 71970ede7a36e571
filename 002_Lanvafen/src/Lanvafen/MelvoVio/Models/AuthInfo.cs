/*
 * Holds a token, an open id and a numeric level; until set, both strings are null and the level is
 * zero.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 登录凭证
    /// </summary>
    public class AuthInfo
    {
        #region 属性

        string token;
        string openid;
        int level;

        public string Token { get { return token; } set { token = value; } }
        public string OpenId { get { return openid; } set { openid = value; } }
        public int Level { get { return level; } set { level = value; } }
        #endregion
    }
}
