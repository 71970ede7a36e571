/*
 * An id and name pair; CategoryConfig holds a list of these as its colours.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 色调
    /// </summary>
    public class ColorItem
    {
        #region 属性

        int id;
        string name;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        #endregion
    }
}
