/// <summary>
/// Assist plane kinds: Floor, Wall and Celling, valued 0 to 2.
/// </summary>
public enum AssistPlaneType
{
    Floor,
    Wall,
    Celling
}
