/*
 * Holds only a Name string with no Id, so Name is the only field that can tell entries apart.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 房间类型
    /// </summary>
    public class RoomType
    {
        #region 属性

        string name;

        public string Name { get { return name; } set { name = value; } }
        #endregion
    }
}
