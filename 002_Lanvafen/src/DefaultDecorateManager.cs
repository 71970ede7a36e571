using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// The default decorations of each plan (by plan id), kept only while what they stand on (a wall
/// face, room or doorway) is in the plan.
/// </summary>
public class DefaultDecorateManager : Singleton<DefaultDecorateManager>
{
    public Dictionary<string, List<Goods>> DefalutDecorates = new Dictionary<string, List<Goods>>();
}
