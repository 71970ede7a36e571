using System.Collections.Generic;

namespace House.Wall
{
    /// <summary>
    /// Wall that knows the room it belongs to and the collinear walls that touch or overlap it.
    /// </summary>
    public class SimpleWall1 : WALL
    {
        public List<string> closewallids = new List<string>();

        string roomid;

        /// <summary>
        /// The wall's WallItem takes the room too, so a finish dropped on the wall finds its room.
        /// </summary>
        public string Roomid
        {
            get { return roomid; }
            set
            {
                roomid = value;
                WallItem item = wall == null ? null : wall.GetComponent<WallItem>();
                if (item != null)
                {
                    item.roomid = value;
                }
            }
        }
    }
}
