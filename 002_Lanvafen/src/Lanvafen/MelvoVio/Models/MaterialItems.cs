/*
 * Pairs a count with a list of material items. Count is stored separately and is not kept equal to
 * Items.Count.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class MaterialItems
    {
        #region 属性

        int count;
        List<MaterialItem> items;

        public int Count { get { return count; } set { count = value; } }
        public List<MaterialItem> Items { get { return items; } set { items = value; } }

        #endregion
    }
}
