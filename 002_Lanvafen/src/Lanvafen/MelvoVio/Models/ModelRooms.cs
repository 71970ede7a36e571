/*
 * Holds a count plus a list of model rooms. Count is set on its own and may differ from
 * Items.Count.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class ModelRooms
    {
        #region 属性

        int count;
        List<ModelRoom> items;

        public int Count { get { return count; } set { count = value; } }
        public List<ModelRoom> Items { get { return items; } set { items = value; } }

        #endregion
    }
}
