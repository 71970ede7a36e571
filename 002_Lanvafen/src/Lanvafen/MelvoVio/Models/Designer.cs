/*
 * A designer's avatar, name, styles and years of experience; styles is a single string, not a
 * list, and experience an int starting at zero.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 设计师
    /// </summary>
    public class Designer
    {
        #region 属性

        string avatar;
        string name;
        string styles;
        int experience;

        public string Avatar { get { return avatar; } set { avatar = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Styles { get { return styles; } set { styles = value; } }
        public int Experience { get { return experience; } set { experience = value; } }
        #endregion
    }
}
