/*
 * Runs editor commands and keeps undo and redo history for them. Commands queued in commands run
 * through ExeBehavious, which drains the list, and ActiveBehavious runs one command and records it
 * on the undo stack. OnUndo and OnRedo move a command between the two stacks while reversing or
 * re-applying it, and CommandFactory builds the command for a given behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommandManager {
    //操作的次数
    public static int undoredo;
    /// <summary>
    /// Pending commands; ExeBehavious empties the list, so no entry runs twice.
    /// </summary>
    public List<ICommand> commands = new List<ICommand>();
    //Command Pattern对应的所有Command
    private Stack<Command> UndoCommands = new Stack<Command>();
    private Stack<Command> RedoCommands = new Stack<Command>();
    //执行所有行为,并清空行为集合
    public void ExeBehavious()
    {
        // Runs from the last entry to the first, so commands execute in reverse order of adding,
        // and removing from the tail keeps the lower indices valid.
        for (int i = commands.Count - 1; i >= 0; i--)
        {
            commands[i].ExecuteCommand();
            commands.RemoveAt(i);
        }
    }
    //执行一个行为，并清空行为集合
    public void ExeBehavious(Command com)
    {
        // Clearing first discards anything queued earlier, so only com runs.
        commands.Clear();
        AddCommand(com);
        ExeBehavious();
    }
    //有效操作
    public void ActiveBehavious(Command command)
    {
        ExeBehavious(command);
        OnPush(command);
    }
    //压入有效操作
    public void OnPush(Command command)
    {
        UndoCommands.Push(command);
        // A new action drops the redo history, since those commands followed the undone state.
        RedoCommands.Clear();
    }
    //撤销操作
    internal void OnUndo()
    {
        // Undo and redo do nothing when their stack is empty.
        if (UndoCommands.Count == 0)
        {
            return;
        }
        Command command = UndoCommands.Pop();
        RedoCommands.Push(command);
        command.UnExecuteCommand();
    }
    //还原操作
    internal void OnRedo()
    {
        if (RedoCommands.Count == 0)
        {
            return;
        }
        Command command = RedoCommands.Pop();
        UndoCommands.Push(command);
        command.ReExecuteCommand();
    }
    //添加一个行为
    internal void AddCommand(ICommand command)
    {
        commands.Add(command);
    }
  
    //Command 工厂
    internal static ICommand CommandFactory(ObjBehaviour objbehaviour, DecorateItem decitem, string itemroomname, string itemname, object undoparam, object redoparam)
    {
        // Returns null for None, Remove, Replace, Copy, Create and any other value, so callers
        // must check the result; only Trans also receives decitem.
        ICommand command = null;
        switch (objbehaviour)
        {
            case ObjBehaviour.None:
                break;
            case ObjBehaviour.Remove:
                break;
            case ObjBehaviour.Rotate:
                command = new RotateCommand(objbehaviour, itemroomname, itemname, undoparam, redoparam);
                break;
            case ObjBehaviour.Mirror:
                command = new MirrorCommand(objbehaviour, itemroomname, itemname, undoparam, redoparam);
                break;
            case ObjBehaviour.Replace:
                break;
            case ObjBehaviour.Copy:
                break;
            case ObjBehaviour.Scale:
                command = new ScaleCommand(objbehaviour, itemroomname, itemname, undoparam, redoparam);
                break;
            case ObjBehaviour.Trans:
                command = new TransCommand(objbehaviour, decitem, itemroomname, itemname, undoparam, redoparam);
                break;
            case ObjBehaviour.Create:
                break;
            default:
                break;
        }
        return command;
    }
}
