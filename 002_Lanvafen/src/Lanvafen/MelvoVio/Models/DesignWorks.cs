/*
 * A count next to a list of DesignWork summaries; the count is its own field, not the list's size.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class DesignWorks
    {
        #region 属性

        int count;
        List<DesignWork> items;

        public int Count { get { return count; } set { count = value; } }
        public List<DesignWork> Items { get { return items; } set { items = value; } }
        #endregion
    }
}
