/// <summary>
/// Hot-key actions Undo, Redo, BatchWall, Copy and RightClick, valued 0 to 4.
/// </summary>
public enum HotKeyType
{
    Undo,
    Redo,
    BatchWall,
    Copy,
    RightClick
}
