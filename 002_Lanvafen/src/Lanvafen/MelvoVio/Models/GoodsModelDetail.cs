/*
 * Holds a goods model's unit of measure, its light list, and its position and rotation as settable
 * properties with no logic.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class GoodsModelDetail
    {
        #region 属性

        /// <summary>
        /// 计量单位
        /// </summary>
        string unit;
        /// <summary>
        /// 光源列表
        /// </summary>
        List<LightingEditor> lightings;
        /// <summary>
        /// inch单位 米 处理 x,z
        /// </summary>
        IVector3 position;
        /// <summary>
        /// 角度
        /// </summary>
        IVector3 rotation;

        public string Unit { get { return unit; } set { unit = value; } }
        /// <summary>
        /// The light list is not created here, so it stays null until assigned.
        /// </summary>
        public List<LightingEditor> Lightings { get { return lightings; } set { lightings = value; } }
        public IVector3 Position { get { return position; } set { position = value; } }
        public IVector3 Rotation { get { return rotation; } set { rotation = value; } }
        #endregion
    }
}
