/// <summary>
/// Unity layers: every placed item is on Item, the floors on Floor.
/// </summary>
public enum Layers
{
    Item = 8,
    Floor = 10,
}
