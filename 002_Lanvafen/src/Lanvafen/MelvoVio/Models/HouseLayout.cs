/*
 * Plain data holder for a house layout: id, name, area, floor plan name and thumbnail, each a
 * get/set property with no checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HouseLayout
    {
        #region 属性

        /// <summary>
        /// Id defaults to 0, so an unset layout cannot be told apart from id 0.
        /// </summary>
        int id;
        /// <summary>
        /// 户型名称
        /// </summary>
        string name;
        /// <summary>
        /// 户型面积
        /// </summary>
        float area;
        /// <summary>
        /// 平面图名称
        /// </summary>
        string layout;
        string thumb;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public float Area { get { return area; } set { area = value; } }
        public string Layout { get { return layout; } set { layout = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }

        #endregion
    }
}
