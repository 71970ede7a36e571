/*
 * Network data for one design plan: flags, sun light, floor height, and the lists of vertices,
 * walls, rooms, doorways, decorations and lights that make up the layout. Every member is a plain
 * field behind a get/set property. Every list stays null until assigned, so readers must check for
 * null or assign first. OldWall and Changed are internal, so only code in the same assembly can
 * read or set them.
 */
using System;
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 方案网络数据
    /// </summary>
    public class HousePlan
    {
        #region 属性

        string id;
        string flag;
        string version;
        bool drawinglayout;
        bool oldWall;
        SunLight sunlight;
        bool changed;
        float floorheight;

        List<Vertex> vertexs;

        List<Wall> walls;

        List<Room> rooms;

        /// <summary>
        /// SimpleEnter walks this list after loading. Entries with an empty WallId are deleted
        /// there, and the others get 3D doorways.
        /// </summary>
        List<Doorway> doorways;

        List<Goods> decoratelist;

        List<Lighting> lights;

        #endregion

        #region 访问器

        public string Id { get { return id; } set { id = value; } }
        public string Flag { get { return flag; } set { flag = value; } }
        public string Version { get { return version; } set { version = value; } }
        public bool DrawingLayout { get { return drawinglayout; } set { drawinglayout = value; } }
        /// <summary>
        /// 标记是老墙，加载的时候需要做处理
        /// </summary>
        internal bool OldWall { get { return oldWall; } set { oldWall = value; } }
        public SunLight SunLight { get { return sunlight; } set { sunlight = value; } }
        /// <summary>
        /// No accessor here sets this flag, so callers must set and clear it themselves.
        /// </summary>
        internal bool Changed { get{return changed; } set { changed = value; } }
        /// <summary>
        /// Floor height is a raw float with no range check; zero or negative values are stored as
        /// given.
        /// </summary>
        public float FloorHeight { get { return floorheight; } set { floorheight = value; } }

        /// <summary>
        /// 顶点列表
        /// </summary>
        public List<Vertex> Vertexs { get { return vertexs; } set { vertexs = value; } }
        /// <summary>
        /// 墙列表
        /// </summary>
        public List<Wall> Walls { get { return walls; } set { walls = value; } }
        /// <summary>
        /// 房间列表
        /// </summary>
        public List<Room> Rooms { get { return rooms; } set { rooms = value; } }

        /// <summary>
        /// 门窗列表
        /// </summary>
        public List<Doorway> Doorways { get { return doorways; } set { doorways = value; } }
        /// <summary>
        /// 装饰品列表
        /// </summary>
        public List<Goods> DecorateList { get { return decoratelist; } set { decoratelist = value; } }

        /// <summary>
        /// 灯光列表
        /// </summary>
        public List<Lighting> Lights { get { return lights; } set { lights = value; } }

        #endregion
    }
}
