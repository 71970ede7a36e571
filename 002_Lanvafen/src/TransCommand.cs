using UnityEngine;

/// <summary>
/// Moves an item; the params are its positions before and after (Vector3).
/// </summary>
public class TransCommand : Command
{
    public TransCommand(ObjBehaviour _objbehaviour, DecorateItem ditem, string _itemroomname, string _itemname, object _undoparam, object _redoparam)
        : base(_objbehaviour, _itemroomname, _itemname, _undoparam, _redoparam)
    {
        Decitem = ditem;
    }

    /// <summary>
    /// Without a keep-inside behaviour FurnitureItem records no position after the move; the place it is undone
    /// from is that position.
    /// </summary>
    public override void UnExecuteCommand()
    {
        if (redoparam == null && Decitem != null && Decitem.itemgameobj)
        {
            redoparam = Decitem.itemgameobj.transform.position;
        }
        base.UnExecuteCommand();
    }
}
