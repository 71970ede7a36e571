/// <summary>
/// 面向
/// </summary>
public enum FaceDirection
{
    /// <summary>
    /// 无
    /// </summary>
    None,
    /// <summary>
    /// The order differs from AttachFace, so converting between them needs a name mapping, not a
    /// cast.
    /// </summary>
    Left,
    Right,
    Up,
    Down,
    Forward,
    Back
}
