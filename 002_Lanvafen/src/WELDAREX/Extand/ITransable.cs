namespace WELDAREX.Extand
{
    /// <summary>
    /// Marks items that the axis gizmo may move.
    /// </summary>
    public interface ITransable
    {
    }
}
