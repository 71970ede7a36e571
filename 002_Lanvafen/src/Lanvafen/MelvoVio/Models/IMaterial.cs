/*
 * Material settings record: a name, a standard flag, metallic and smoothness values, and a spec
 * texture flag, with no range checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class IMaterial
    {
        #region 属性

        string name;
        bool standard;
        float metallic;
        float smoothness;
        /// <summary>
        /// False is already the bool default, so this initializer changes nothing.
        /// </summary>
        bool spectexture = false;

        public string Name { get { return name; } set { name = value; } }
        public bool Standard { get { return standard; } set { standard = value; } }
        public float Metallic { get { return metallic; } set { metallic = value; } }
        public float Smoothness { get { return smoothness; } set { smoothness = value; } }
        public bool SpecTexture { get { return spectexture; } set { spectexture = value; } }
        #endregion
    }
}
