/*
 * Data holder for an opening in a wall, tied to its wall only through the WallId string; every
 * property is an unchecked get/set pair.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 门窗
    /// </summary>
    public class Doorway
    {
        #region 属性

        string id;
        string wallid;
        /// <summary>
        /// Position and Size are IVector2 references that start null, so two doorways given the
        /// same instance share any change made to it.
        /// </summary>
        IVector2 position;
        IVector2 size;
        float distance;
        int type;
        /// <summary>
        /// AngleRotate is an int, so a rotation stored here holds whole numbers only.
        /// </summary>
        int anglerotate;
        bool mirror;

        public string Id { get { return id; } set { id = value; } }
        public string WallId { get { return wallid; } set { wallid = value; } }
        public IVector2 Position { get { return position; } set { position = value; } }
        public IVector2 Size { get { return size; } set { size = value; } }
        public float Distance { get { return distance; } set { distance = value; } }
        public int Type { get { return type; } set { type = value; } }
        public int AngleRotate { get { return anglerotate; } set { anglerotate = value; } }
        public bool Mirror { get { return mirror; } set { mirror = value; } }
        #endregion
    }
}
