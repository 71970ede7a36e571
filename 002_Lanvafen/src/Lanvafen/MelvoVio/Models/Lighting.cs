/*
 * Data holder for one light: its kind, cone angle, color, intensity, range and two on/off flags;
 * LightingEditor extends it with a position.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 灯光
    /// </summary>
    public class Lighting
    {
        #region 属性

        string id;
        /// <summary>
        /// 0 点光源 1 聚光灯
        /// </summary>
        int type;
        float angle;
        IColor color;
        float intensity;
        float range;
        /// <summary>
        /// Power and Primary are separate flags, and this class enforces no rule between them.
        /// </summary>
        bool power;
        bool primary;

        public string Id { get { return id; } set { id = value; } }
        public int Type { get { return type; } set { type = value; } }
        public float Angle { get { return angle; } set { angle = value; } }
        public IColor Color { get { return color; } set { color = value; } }
        public float Intensity { get { return intensity; } set { intensity = value; } }
        public float Range { get { return range; } set { range = value; } }
        public bool Power { get { return power; } set { power = value; } }
        public bool Primary { get { return primary; } set { primary = value; } }
        #endregion

        public Lighting Clone()
        {
            // Shallow copy: value fields are copied, but Color stays the same IColor instance, so
            // changing R on the clone also changes the original.
            return (Lighting)MemberwiseClone();
        }
    }
}
