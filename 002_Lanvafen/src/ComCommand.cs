using System;

/// <summary>
/// Runs an action when executed; not kept for undo.
/// </summary>
public class ComCommand : ICommand
{
    private Action action;

    public ComCommand(Action _action)
    {
        action = _action;
    }

    public void ExecuteCommand()
    {
        action();
    }
}
