/*
 * Data holder for a group with Id and Name; Users is a single string whose format is not decided
 * here.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 群组
    /// </summary>
    public class Group
    {
        #region 属性

        string id;
        string name;
        string users;

        public string Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Users { get { return users; } set { users = value; } }
        #endregion
    }
}
