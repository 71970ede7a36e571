/*
 * Per-room decoration record: id, name, floor and wall areas, and two item lists, one of
 * PublicDecoItem and one of DecoItem.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class RoomDeco
    {
        #region 属性

        string id;
        string name;
        float area;
        /// <summary>
        /// Wall area is kept apart from Area, so each is set on its own; nothing here derives one
        /// from the other.
        /// </summary>
        float wallarea;
        List<PublicDecoItem> publicdecoitems;
        List<DecoItem> decoitems;

        public string Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public float Area { get { return area; } set { area = value; } }
        public float WallArea { get { return wallarea; } set { wallarea = value; } }
        public List<PublicDecoItem> PublicDecoItems { get { return publicdecoitems; } set { publicdecoitems = value; } }
        public List<DecoItem> DecoItems { get { return decoitems; } set { decoitems = value; } }
        #endregion
    }
}
