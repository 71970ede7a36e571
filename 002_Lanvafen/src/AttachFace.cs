/// <summary>
/// 附着面
/// </summary>
public enum AttachFace
{
    /// <summary>
    /// None is 0, so an unset field means no attached face.
    /// </summary>
    None,
    Forward,
    Back,
    Left,
    Right,
    Up,
    Down
}
