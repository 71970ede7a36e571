/*
 * A count beside a list of Company items; the count is its own field, not taken from the list.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Companys
    {
        #region 属性

        int count;
        List<Company> items;

        public int Count { get { return count; } set { count = value; } }
        public List<Company> Items { get { return items; } set { items = value; } }
        #endregion
    }
}
