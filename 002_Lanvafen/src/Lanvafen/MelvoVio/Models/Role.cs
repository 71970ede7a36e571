/*
 * Data holder with an int Id, an int Level and a Name; no range or ordering of Level is enforced
 * here.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 认证身份
    /// </summary>
    public class Role
    {
        #region 属性

        int id;
        int level;
        string name;

        public int Id { get { return id; } set { id = value; } }
        public int Level { get { return level; } set { level = value; } }
        public string Name { get { return name; } set { name = value; } }
        #endregion
    }
}
