using System.Collections.Generic;

/// <summary>
/// Several commands run, undone (last first) and redone as one step.
/// </summary>
public class MacroCommand : Command
{
    private List<Command> commands = new List<Command>();

    /// <summary>
    /// A null command (a goods item with no layer) is left out.
    /// </summary>
    public void AddCommand(Command command)
    {
        if (command != null)
        {
            commands.Add(command);
            Decitem = command.Decitem;
        }
    }

    public override void ExecuteCommand()
    {
        foreach (Command command in commands)
        {
            command.ExecuteCommand();
        }
    }

    public override void UnExecuteCommand()
    {
        for (int i = commands.Count - 1; i >= 0; i--)
        {
            commands[i].UnExecuteCommand();
        }
    }

    public override void ReExecuteCommand()
    {
        foreach (Command command in commands)
        {
            command.ReExecuteCommand();
        }
    }
}
