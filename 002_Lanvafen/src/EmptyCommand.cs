/// <summary>
/// A step that does nothing and is not kept for undo (the door's switch and mirror act at once).
/// </summary>
public class EmptyCommand : ICommand
{
    public void ExecuteCommand()
    {
    }
}
