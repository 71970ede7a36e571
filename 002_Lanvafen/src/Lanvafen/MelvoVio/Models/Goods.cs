/*
 * Data holder for one decoration placed in a scene: its string ids, the room it sits in, its
 * transform as IVector3 values, resource data, and a list of IMaterial. Every property is an
 * unchecked get/set pair, and reference members start null.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 装饰品
    /// </summary>
    public class Goods
    {
        #region 属性

        /// <summary>
        /// Id and GoodsId are separate strings, so this instance and the entry it refers to are
        /// identified independently.
        /// </summary>
        string id;
        string goodsid;
        string roomid;
        string attachid;
        /// <summary>
        /// Position, Angle, Scale and Size convert implicitly from Vector3, which builds a new
        /// IVector3 each time; assigning an existing IVector3 shares that instance instead.
        /// </summary>
        IVector3 position;
        IVector3 angle;
        IVector3 scale;
        IVector3 size;
        string path;
        /// <summary>
        /// Layer and ResType are ints here, while GoodsItem keeps Layer as a string, so copying
        /// between them needs a conversion.
        /// </summary>
        int layer;
        int restype;
        string param;
        string styleid;
        string modelconfig;
        List<IMaterial> materials;

        public string Id { get { return id; } set { id = value; } }
        public string GoodsId { get { return goodsid; } set { goodsid = value; } }
        public string RoomId { get { return roomid; } set { roomid = value; } }
        public string AttachId { get { return attachid; } set { attachid = value; } }
        public IVector3 Position { get { return position; } set { position = value; } }
        public IVector3 Angle { get { return angle; } set { angle = value; } }
        public IVector3 Scale { get { return scale; } set { scale = value; } }
        public IVector3 Size { get { return size; } set { size = value; } }
        public string Path { get { return path; } set { path = value; } }
        public int Layer { get { return layer; } set { layer = value; } }
        public int ResType { get { return restype; } set { restype = value; } }
        public string Param { get { return param; } set { param = value; } }
        public string StyleId { get { return styleid; } set { styleid = value; } }
        public string ModelConfig { get { return modelconfig; } set { modelconfig = value; } }
        public List<IMaterial> Materials { get { return materials; } set { materials = value; } }
        #endregion
    }
}
