/*
 * Data shapes for wall openings. A DoorFrame struct holds one opening's id, position, size, kind
 * and orientation. DoorType names the opening kinds, and WinDoorType classifies a wall as plain,
 * holding a door or holding a window. A Vector3 callback delegate is declared outside the
 * namespace.
 */
using UnityEngine;
using UnityEngine.UI;


    public delegate void Vector3_LerpDelegate(Vector3 value);

namespace House.Wall
{
    public struct DoorFrame
    {
        public string id;
        public Vector3 doorpos;
        public float doorwidth;
        public float doorheight;
        public float sillheight;
        public int doortype;
        public float doorangle;
        public int rotatecount;
        public bool doormirror;
    }

    /// <summary>
    /// Door-named kinds take 0 to 3 and window-named kinds take 10 to 13.
    /// </summary>
    public enum DoorType
    {
        DKDoor = 0,
        SKDOor = 1,
        YMDoor = 2,
        MDDoor = 3,
        PTWin = 10,
        LDWin = 11,
        PCWin = 12,
        CDWin = 13,
    }

    public enum WinDoorType
    {
        Wall = 0,
        WallDoor = 1,
        WallWin = 2,
    }
}
