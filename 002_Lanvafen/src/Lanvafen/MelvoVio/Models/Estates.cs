/*
 * Count and Items are set separately; nothing ties Count to Items.Count, and Items is null until
 * assigned.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Estates
    {
        #region 属性

        int count;
        List<Estate> items;

        public int Count { get { return count; } set { count = value; } }
        public List<Estate> Items { get { return items; } set { items = value; } }
        #endregion
    }
}
