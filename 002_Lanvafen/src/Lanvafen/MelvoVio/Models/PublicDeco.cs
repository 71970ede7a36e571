/*
 * Groups a name and an area with a list of PublicDecoItem entries; the list stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class PublicDeco
    {
        #region 属性

        string name;
        float area;
        /// <summary>
        /// This is the same item type that RoomDeco also lists.
        /// </summary>
        List<PublicDecoItem> publicdecoitems;

        public string Name { get { return name; } set { name = value; } }
        public float Area { get { return area; } set { area = value; } }
        public List<PublicDecoItem> PublicDecoItems { get { return publicdecoitems; } set { publicdecoitems = value; } }
        #endregion
    }
}
