using UnityEngine;

/// <summary>
/// Copies a piece of furniture (FurnitureItem.FurnitureCopy, which writes the copy's id into undoparam); undo takes
/// the copy out and redo shows the same copy again.
/// </summary>
public class CopyItemCommand : Command
{
    /// <summary>
    /// Where the copy goes; the default Vector3.one * 100 means the picker's last hit point.
    /// </summary>
    public Vector3 vpos = Vector3.one * 100;
    private DecorateItem copyitem;

    public CopyItemCommand(ObjBehaviour _objbehaviour, string _itemroomname, string _itemname, object _undoparam, object _redoparam)
        : base(_objbehaviour, _itemroomname, _itemname, _undoparam, _redoparam)
    {
    }

    public override void ExecuteCommand()
    {
        BaseItemComponent com = Component();
        if (com == null)
        {
            return;
        }
        // FurnitureCopy reads vpos from and writes the copy's id to the component's current command.
        com.curcommand = this;
        com.ExeBehaviour(ObjBehaviour.Copy);
        copyitem = Decitem.decorateplan.decorateitems.Find(d => d.itemid == (string)undoparam);
    }

    public override void UnExecuteCommand()
    {
        if (copyitem != null)
        {
            Withdraw(copyitem);
        }
    }

    public override void ReExecuteCommand()
    {
        if (copyitem != null)
        {
            Restore(copyitem, true);
        }
    }
}
