/// <summary>
/// 混合模式
/// </summary>
public enum BlendMode
{
    /// <summary>
    /// Implicit values 0 to 3; Opaque is the value of an unset field.
    /// </summary>
    Opaque,
    Cutout,
    Fade,
    Transparent
}
