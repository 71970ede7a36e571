/*
 * Float RGBA color that converts implicitly both ways to UnityEngine.Color by copying its four
 * components.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 颜色，与Color互相转换
    /// </summary>
    public class IColor
    {
        #region 属性

        float r;
        float g;
        float b;
        /// <summary>
        /// Alpha defaults to 1, so an IColor made with the empty constructor is opaque black rather
        /// than transparent.
        /// </summary>
        float a = 1;

        public IColor()
        {
        }

        public IColor(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
            a = color.a;
        }

        public static implicit operator IColor(Color color)
        {
            return new IColor(color);
        }

        /// <summary>
        /// Needs a non-null IColor, since c's fields are read directly.
        /// </summary>
        public static implicit operator Color(IColor c)
        {
            return new Color(c.r, c.g, c.b, c.a);
        }

        public float R { get { return r; } set { r = value; } }
        public float G { get { return g; } set { g = value; } }
        public float B { get { return b; } set { b = value; } }
        public float A { get { return a; } set { a = value; } }
        #endregion
    }
}
