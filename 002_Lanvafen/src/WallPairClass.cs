/*
 * Wall data records. WallParameter holds one wall's id, kind, position, angle, size, closing-wall
 * id and door frames. linedata holds a line's angle, points, center, wall kind and one window or
 * door position and length. WallType and WallFaceType enumerate the wall kinds and faces.
 */
using House.Wall;
using System.Collections.Generic;
using UnityEngine;

public enum WallType
{
    Wall = 0,
    WallMain = 1,
    WallShort = 2,
}

public enum WallFaceType
{
    FR = 0,
    BK = 1,
}

public struct WallParameter
{
    public string id;
    public WallType type;
    public Vector3 position;
    public float angle; //墙角度
    public float length; //墙长度
    public float width; //墙宽度
    public float height; //墙高度
    public string closewallid; //闭合墙体的id
    /// <summary>
    /// As a struct field this list is null in a default WallParameter until it is assigned.
    /// </summary>
    public List<DoorFrame> doorways;
}

public struct linedata
{
    public float angle;
    /// <summary>
    /// Null in a default linedata until an array is assigned.
    /// </summary>
    public Vector3[] linevectors;
    public Vector3 linecenter;
    public WallType walltype;
    public Vector3 windoorpos;
    public float windoorlength;
}
