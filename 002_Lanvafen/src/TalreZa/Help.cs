using Lanvafen.MelvoVio.Models;
using UnityEngine;

namespace TalreZa
{
    public static class Help
    {
        /// <summary>
        /// A wall's centre on the ground plane and its length, from its two vertices.
        /// </summary>
        public static class ExWall
        {
            public static Vector3 GetPos(Wall wall)
            {
                return (wall.StartVertex.Data.ToV3() + wall.EndVertex.Data.ToV3()) / 2;
            }

            public static float GetLength(Wall wall)
            {
                return Vector3.Distance(wall.StartVertex.Data.ToV3(), wall.EndVertex.Data.ToV3());
            }
        }
    }
}
