/*
 * Data holder for one wall segment between two vertices, kept both as ids (StartId, EndId) and as
 * Vertex objects (StartVertex, EndVertex), plus width, height, angle, type and a wall face link.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 墙
    /// </summary>
    public class Wall
    {
        #region 属性

        string id;
        /// <summary>
        /// The id strings and the Vertex objects are set separately, and this class does not keep
        /// them in step, so whoever fills a Wall sets both.
        /// </summary>
        string startid;
        string endid;
        Vertex startvertex;
        Vertex endvertex;
        float width;
        float height;
        float angle;
        int type;
        /// <summary>
        /// WallFaceId links to a wall face by string, just as Doorway points back to a wall through
        /// its WallId.
        /// </summary>
        string wallfaceid;

        public string Id { get { return id; } set { id = value; } }
        public string StartId { get { return startid; } set { startid = value; } }
        public string EndId { get { return endid; } set { endid = value; } }
        public Vertex StartVertex { get { return startvertex; } set { startvertex = value; } }
        public Vertex EndVertex { get { return endvertex; } set { endvertex = value; } }
        public float Width { get { return width; } set { width = value; } }
        public float Height { get { return height; } set { height = value; } }
        public float Angle { get { return angle; } set { angle = value; } }
        public int Type { get { return type; } set { type = value; } }
        public string WallFaceId { get { return wallfaceid; } set { wallfaceid = value; } }
        #endregion
    }
}
