using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// Scales an item; the params are its scales before and after (Vector3).
/// </summary>
public class ScaleCommand : Command
{
    public ScaleCommand(ObjBehaviour _objbehaviour, string _itemroomname, string _itemname, object _undoparam, object _redoparam)
        : base(_objbehaviour, _itemroomname, _itemname, _undoparam, _redoparam)
    {
    }

    /// <summary>
    /// A recorded scale carries the mirror sign in x; the scale is given unsigned, as the menu gives it, so that the
    /// item keeps the mirror it has.
    /// </summary>
    public override void UnExecuteCommand()
    {
        Behave(((Vector3)undoparam).Abs());
    }

    public override void ReExecuteCommand()
    {
        Behave(((Vector3)redoparam).Abs());
    }
}
