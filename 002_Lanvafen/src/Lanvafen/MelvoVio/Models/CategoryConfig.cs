/*
 * Gathers the lookup lists for categories, styles, colour tones, room types and default goods into
 * one object.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 分类配置
    /// </summary>
    public class CategoryConfig
    {
        #region 属性

        /// <summary>
        /// Each of these lists stays null until assigned, not empty, so read them with a null check
        /// before iterating.
        /// </summary>
        List<FirstLevel> categorys;
        List<Style> styles;
        List<ColorItem> colors;
        List<RoomType> roomtypes;
        List<GoodsItem> defaultgoods;

        public List<FirstLevel> Categorys { get { return categorys; } set { categorys = value; } }
        public List<Style> Styles { get { return styles; } set { styles = value; } }
        public List<ColorItem> Colors { get { return colors; } set { colors = value; } }
        public List<RoomType> RoomTypes { get { return roomtypes; } set { roomtypes = value; } }
        public List<GoodsItem> DefaultGoods { get { return defaultgoods; } set { defaultgoods = value; } }
        #endregion
    }
}
