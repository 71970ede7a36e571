/*
 * Sun settings for a plan: an integer time and a 2D position, stored as plain properties.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 阳光结构
    /// </summary>
    public class SunLight
    {
        #region 属性

        int time;
        IVector2 position;

        public int Time { get { return time; } set { time = value; } }
        public IVector2 Position { get { return position; } set { position = value; } }
        #endregion
    }
}
