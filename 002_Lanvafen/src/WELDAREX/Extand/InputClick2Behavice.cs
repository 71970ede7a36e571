using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// A whole click: the left button was let go this frame without a drag since it was pressed.
    /// </summary>
    public class InputClick2Behavice : InputBehavice
    {
        protected override bool Happened()
        {
            return Input.GetMouseButtonUp(0) && !MJInput.HasDrag;
        }
    }
}
