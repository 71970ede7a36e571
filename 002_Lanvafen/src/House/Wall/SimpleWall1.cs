using System.Collections.Generic;

namespace House.Wall
{
    /// <summary>
    /// Wall that knows the room it belongs to and the collinear walls that touch or overlap it.
    /// </summary>
    public class SimpleWall1 : WALL
    {
        public List<string> closewallids = new List<string>();

        public string Roomid { get; set; }
    }
}
