using System;

namespace WELDAREX.Extand
{
    public static class ExMath
    {
        /// <summary>
        /// Rounds to 3 decimals, so a normal component of 0.99998 compares equal to 1.
        /// </summary>
        public static float NumCorrection(float value)
        {
            return (float)Math.Round(value, 3);
        }
    }
}
