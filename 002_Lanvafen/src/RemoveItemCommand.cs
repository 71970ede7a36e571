/// <summary>
/// Removes an item through its component; undo brings it back (shown again, or loaded again when it was destroyed).
/// </summary>
public class RemoveItemCommand : Command
{
    public RemoveItemCommand(ObjBehaviour _objbehaviour, string _itemroomname, string _itemname, object _undoparam, object _redoparam)
        : base(_objbehaviour, _itemroomname, _itemname, _undoparam, _redoparam)
    {
    }

    public override void ExecuteCommand()
    {
        if (FindItem() != null)
        {
            Withdraw(Decitem);
        }
    }

    public override void UnExecuteCommand()
    {
        if (Decitem != null)
        {
            Restore(Decitem, true);
        }
    }

    public override void ReExecuteCommand()
    {
        ExecuteCommand();
    }
}
