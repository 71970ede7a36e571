/*
 * Middle node of the category tree: held in FirstLevel.SecondLevels and holding ThirdLevel items.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 二级分类
    /// </summary>
    public class SecondLevel
    {
        #region 属性

        int id;
        string name;
        /// <summary>
        /// Starts null until assigned, so code walking the tree must check it before iterating.
        /// </summary>
        List<ThirdLevel> thirdlevels;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public List<ThirdLevel> ThirdLevels { get { return thirdlevels; } set { thirdlevels = value; } }
        #endregion
    }
}
