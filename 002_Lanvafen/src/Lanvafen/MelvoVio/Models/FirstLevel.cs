/*
 * Top node of a three-level category tree: FirstLevel holds SecondLevel items, which in turn hold
 * ThirdLevel items.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 一级分类
    /// </summary>
    public class FirstLevel
    {
        #region 属性

        int id;
        string name;
        /// <summary>
        /// Starts null, so code walking the tree must check it before iterating.
        /// </summary>
        List<SecondLevel> secondlevels;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public List<SecondLevel> SecondLevels { get { return secondlevels; } set { secondlevels = value; } }
        #endregion
    }
}
