/*
 * Extends DesignWork with a description and a list of EffectPicture entries, so it can stand
 * wherever a DesignWork is expected; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 设计作品详情
    /// </summary>
    public class DesignWorkInfo : DesignWork
    {
        #region 属性

        string description;
        List<EffectPicture> pictures;

        public string Description { get { return description; } set { description = value; } }
        public List<EffectPicture> Pictures { get { return pictures; } set { pictures = value; } }
        #endregion
    }
}
