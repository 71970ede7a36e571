/*
 * Object operations as bit flags; each member owns one bit, so several combine into one value.
 */
using System;

/// <summary>
/// 物体操作集合枚举
/// </summary>
[Flags]
public enum Behaviour
{
    None=0,
    Remove = 1 << 0,
    Rotate = 1 << 1,
    Face = 1 << 2,
    Mirroring = 1 << 3,
    Replace=1<<4,
    Copy = 1 << 5,
    Switch = 1 << 6,
    Panoramic = 1 << 7,
    Buy = 1 << 8,
    More = 1 << 9,
    Scale = 1 << 10,
    Light = 1 << 11,
    Trans =1 << 12
}
