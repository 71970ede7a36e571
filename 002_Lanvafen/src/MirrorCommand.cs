/// <summary>
/// Mirrors an item; every run flips it, so undo and redo flip it once more whatever the params.
/// </summary>
public class MirrorCommand : Command
{
    public MirrorCommand(ObjBehaviour _objbehaviour, string _itemroomname, string _itemname, object _undoparam, object _redoparam)
        : base(_objbehaviour, _itemroomname, _itemname, _undoparam, _redoparam)
    {
    }
}
