using WELDAREX.Extand;

/// <summary>
/// An undoable step on one item, found by its id: Execute runs objbehaviour on the item; undo and redo first hand
/// undoparam or redoparam to the item's component (SetParam) and then run the behaviour again.
/// </summary>
public class Command : ICommand, IUndoRedoCommand
{
    public ObjBehaviour objbehaviour;
    public string itemroomname;
    public string itemname;
    public object undoparam;
    public object redoparam;
    private DecorateItem decitem;

    public DecorateItem Decitem
    {
        get { return decitem; }
        set { decitem = value; }
    }

    public Command()
    {
    }

    public Command(ObjBehaviour _objbehaviour, string _itemroomname, string _itemname, object _undoparam, object _redoparam)
    {
        objbehaviour = _objbehaviour;
        itemroomname = _itemroomname;
        itemname = _itemname;
        undoparam = _undoparam;
        redoparam = _redoparam;
    }

    public virtual void ExecuteCommand()
    {
        BaseItemComponent com = Component();
        if (com != null)
        {
            com.ExeBehaviour(objbehaviour);
        }
    }

    public virtual void UnExecuteCommand()
    {
        Behave(undoparam);
    }

    public virtual void ReExecuteCommand()
    {
        Behave(redoparam);
    }

    /// <summary>
    /// undoredo stays set until the behaviour has run, so the move also applies while the pointer is over the UI;
    /// the item's record in the plan then takes what the scene shows.
    /// </summary>
    protected void Behave(object param)
    {
        BaseItemComponent com = Component();
        if (com == null)
        {
            return;
        }
        CommandManager.undoredo = 1;
        com.SetParam(objbehaviour, param);
        com.ExeBehaviour(objbehaviour);
        com.SaveParam();
    }

    /// <summary>
    /// The item is found once by its id in the current plan and then kept, so it is still at hand after it left the plan.
    /// </summary>
    protected DecorateItem FindItem()
    {
        if (decitem == null && Common.CurPlan != null && Common.CurPlan.decoratemanager != null)
        {
            decitem = Common.CurPlan.decoratemanager.FindAItem(itemname);
        }
        return decitem;
    }

    protected BaseItemComponent Component()
    {
        if (FindItem() == null || !decitem.itemgameobj)
        {
            return null;
        }
        if (decitem.itemtype == ItemType.it_wallpaper)
        {
            return decitem.FindWall(decitem.itemframe, 0).GetComponent<BaseItemComponent>();
        }
        return decitem.itemgameobj.GetComponent<BaseItemComponent>();
    }

    /// <summary>
    /// Takes an item out of the plan. A model with a FurnitureItem is only hidden, so that Restore shows it again;
    /// other models are destroyed and loaded again; a surface keeps its look until another texture is put on it.
    /// </summary>
    protected static void Withdraw(DecorateItem ditem)
    {
        BaseItemComponent com = ditem.itemgameobj && !(ditem is ITexture) ? ditem.itemgameobj.GetComponent<BaseItemComponent>() : null;
        if (com == null)
        {
            ditem.decorateplan.RemoveAItem(ditem, true);
            return;
        }
        ditem.Recoverable = com is FurnitureItem;
        com.Remove();
    }

    protected static void Restore(DecorateItem ditem, bool write)
    {
        if (ditem.Recoverable && !ditem.itemgameobj)
        {
            ditem.Recoverable = false;
        }
        ditem.CreateItem1(ditem.itempath, write);
    }
}
