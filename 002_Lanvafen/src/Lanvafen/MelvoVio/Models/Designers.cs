/*
 * Count and Items are set independently; nothing keeps Count equal to Items.Count, and Items stays
 * null until assigned.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Designers
    {
        #region 属性

        int count;
        List<Designer> items;

        public int Count { get { return count; } set { count = value; } }
        public List<Designer> Items { get { return items; } set { items = value; } }
        #endregion
    }
}
