/// <summary>
/// Turns an item; the params are its angles before and after (float).
/// </summary>
public class RotateCommand : Command
{
    public RotateCommand(ObjBehaviour _objbehaviour, string _itemroomname, string _itemname, object _undoparam, object _redoparam)
        : base(_objbehaviour, _itemroomname, _itemname, _undoparam, _redoparam)
    {
    }
}
