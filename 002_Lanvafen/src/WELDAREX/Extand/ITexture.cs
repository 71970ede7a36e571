namespace WELDAREX.Extand
{
    /// <summary>
    /// Marks surface items (floor tiles, ceilings) that load without a position.
    /// </summary>
    public interface ITexture
    {
    }
}
