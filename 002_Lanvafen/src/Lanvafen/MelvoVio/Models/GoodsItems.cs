/*
 * Count and Items are set separately; nothing keeps Count equal to Items.Count, and Items starts
 * null.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class GoodsItems
    {
        #region 属性

        int count;
        List<GoodsItem> items;

        public int Count { get { return count; } set { count = value; } }
        public List<GoodsItem> Items { get { return items; } set { items = value; } }
        #endregion
    }
}
