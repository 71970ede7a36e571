using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// The left button is down and the pointer has been dragged since it was pressed.
    /// </summary>
    public class InputDragBehavice : InputBehavice
    {
        protected override bool Happened()
        {
            return Input.GetMouseButton(0) && MJInput.HasDrag;
        }
    }
}
