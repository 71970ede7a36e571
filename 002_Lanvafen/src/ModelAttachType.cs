/// <summary>
/// 模型附着在某个面上
/// </summary>
public enum ModelAttachType
{
    /// <summary>
    /// These are the same surfaces as AssistPlaneType but with different numbers, so casting
    /// between them by integer mismatches.
    /// </summary>
    None,
    Celling,
    Floor,
    Wall
}
