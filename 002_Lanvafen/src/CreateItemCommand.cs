/// <summary>
/// Loads a new item into its plan; undo takes it out again.
/// </summary>
public class CreateItemCommand : Command
{
    private bool write;

    public CreateItemCommand(ObjBehaviour _objbehaviour, DecorateItem ditem, string _itemname, object _undoparam, bool _write)
        : base(_objbehaviour, ditem.itemroomname, _itemname, _undoparam, null)
    {
        Decitem = ditem;
        write = _write;
    }

    public override void ExecuteCommand()
    {
        Decitem.CreateItem1(Decitem.itempath, write);
    }

    public override void UnExecuteCommand()
    {
        Withdraw(Decitem);
    }

    public override void ReExecuteCommand()
    {
        Restore(Decitem, write);
    }
}
