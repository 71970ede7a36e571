/*
 * Data holder for one picture: an int Id, a name and description, a RoomId string linking it to a
 * room, and Picture and Thumb strings, all bare get/set pairs.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 效果图
    /// </summary>
    public class EffectPicture
    {
        #region 属性

        int id;
        string name;
        string roomid;
        string description;
        string picture;
        string thumb;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// RoomId is a string while this picture's own Id is an int.
        /// </summary>
        public string RoomId { get { return roomid; } set { roomid = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string Picture { get { return picture; } set { picture = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }
        #endregion
    }
}
