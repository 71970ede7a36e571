/*
 * Room record within a plan: id, vertex ids, name, middle point, size, its walls and its inner
 * wall surfaces.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 房间
    /// </summary>
    public class Room
    {
        #region 属性

        string id;
        /// <summary>
        /// Vertices are held as string ids, not as vertex objects.
        /// </summary>
        List<string> vertexids;
        string name;
        IVector2 midvert;
        IVector2 size;

        /// <summary>
        /// 房间墙列表
        /// </summary>
        List<Wall> walls;

        /// <summary>
        /// 房间内墙户型面列表
        /// </summary>
        List<Wall> wallsurfaces;

        public string Id { get { return id; } set { id = value; } }
        public List<string> VertexIds { get { return vertexids; } set { vertexids = value; } }
        public string Name { get { return name; } set { name = value; } }
        public IVector2 MidVert { get { return midvert; } set { midvert = value; } }
        public IVector2 Size { get { return size; } set { size = value; } }

        /// <summary>
        /// Walls is internal while WallSurfaces is public, so code outside the assembly sees only
        /// the surfaces. Both lists use the Wall type.
        /// </summary>
        internal List<Wall> Walls { get { return walls; } set { walls = value; } }
        public List<Wall> WallSurfaces { get { return wallsurfaces; } set { wallsurfaces = value; } }
        #endregion
    }
}
