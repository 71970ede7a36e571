using WELDAREX.Extand;

/// <summary>
/// Puts a new item in the place of an old one (IReplaceable.Replace takes the old one out); undo takes the new one
/// out and brings the old one back.
/// </summary>
public class ReplaceItem1Command : Command
{
    private DecorateItem olditem;
    private bool write;

    public ReplaceItem1Command(ObjBehaviour _objbehaviour, DecorateItem newitem, DecorateItem _olditem, object _undoparam, bool _write)
        : base(_objbehaviour, newitem.itemroomname, newitem.itemid, _undoparam, null)
    {
        Decitem = newitem;
        olditem = _olditem;
        write = _write;
    }

    public override void ExecuteCommand()
    {
        TakeOutOld();
        Decitem.CreateItem1(Decitem.itempath, write);
    }

    public override void UnExecuteCommand()
    {
        Withdraw(Decitem);
        Restore(olditem, true);
    }

    public override void ReExecuteCommand()
    {
        TakeOutOld();
        Restore(Decitem, write);
    }

    /// <summary>
    /// A model with a FurnitureItem is only hidden by its Remove, so that undo can show it again.
    /// </summary>
    private void TakeOutOld()
    {
        olditem.Recoverable = olditem.itemgameobj && !(olditem is ITexture) && olditem.itemgameobj.GetComponent<FurnitureItem>();
        olditem.Replace();
    }
}
