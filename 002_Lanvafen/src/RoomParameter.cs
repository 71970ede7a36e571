/*
 * Plain value record of a room's type, area, center, length, width and facing value.
 */
using UnityEngine;

public struct RoomParameter
{
    public string RoomType;
    public float RoomArea;
    public Vector3 RoomCenter;
    public float Roomlenth;
    public float Roomwidth;
    public float RoomToward;
}
