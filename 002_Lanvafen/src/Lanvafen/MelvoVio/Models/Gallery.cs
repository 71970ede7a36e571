/*
 * Data holder for a named set of EffectPicture items together with Layout and Style strings.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 图册
    /// </summary>
    public class Gallery
    {
        #region 属性

        string name;
        string layout;
        string style;
        /// <summary>
        /// Starts null; the list is held by reference, so adding through the getter changes this
        /// gallery's own list.
        /// </summary>
        List<EffectPicture> pictures;

        public string Name { get { return name; } set { name = value; } }
        public string Layout { get { return layout; } set { layout = value; } }
        public string Style { get { return style; } set { style = value; } }
        public List<EffectPicture> Pictures { get { return pictures; } set { pictures = value; } }
        #endregion
    }
}
